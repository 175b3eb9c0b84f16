using System;

namespace ProPresenter.DO.MultiTracks
{
    public partial class MultiTracksConsumer
    {
        /// <summary>Raised when the user signs in or out.</summary>
        public event Action AuthorizationStateUpdated
        {
            add => SubscriptionAuthorizationUpdated += value;
            remove => SubscriptionAuthorizationUpdated -= value;
        }
    }
}
