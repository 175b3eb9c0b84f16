using System.Collections.Generic;
using Pro.Common.OAuth;

namespace ProPresenter.DO.Resi
{
    /// <summary>The client of Resi's web service: the account, its destination groups and encoder profiles, the plugin download.</summary>
    public interface IWebClient : IOAuthConsumer
    {
        string UserName { get; }

        string EncoderName { get; }

        string Schedule { get; }

        void Deauthorize();

        /// <summary>The page where the user confirms signing out.</summary>
        string GetDeauthorizationResource();

        string GetLatestVersionDownloadLink();

        IEnumerable<IDestinationGroup> GetDestinationGroups();

        IEnumerable<IEncoderProfile> GetEncoderProfiles();
    }
}
