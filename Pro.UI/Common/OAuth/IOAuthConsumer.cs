using System.ComponentModel;

namespace Pro.Common.OAuth
{
    /// <summary>A client of an online service that the user signs in to.</summary>
    public interface IOAuthConsumer : INotifyPropertyChanged
    {
        CredentialState AuthorizationState { get; }

        /// <summary>The address of the service's sign-in page.</summary>
        string LoginResource { get; }

        /// <summary>Signs in with the account's email and password; true when the service accepts them.</summary>
        bool Authorize(string user, string password);
    }
}
