using System;
using ProPresenter.DO.Presentation;

namespace ProPresenter.DO.MultiTracks
{
    /// <summary>The MultiTracks subscription: its presentations are available only while it is authorized (not signed in here).</summary>
    public partial class MultiTracksConsumer
    {
        private bool _isAuthorized;

        public event Action SubscriptionAuthorizationUpdated;

        public bool IsAuthorized
        {
            get => _isAuthorized;
            set
            {
                _isAuthorized = value;
                SubscriptionAuthorizationUpdated?.Invoke();
            }
        }

        public void RefreshAuthorization(MultiTracksPresentation presentation)
        {
            RefreshAuthorization(presentation, false, null, null);
        }
    }
}
