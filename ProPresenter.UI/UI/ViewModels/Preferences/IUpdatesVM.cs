/*
 * Shows the installed version and update date as strings, whether update notifications are on, the
 * chosen ReleaseChannel and whether updates exist. Commands select a channel, check for updates,
 * show release notes and download an update.
 */
using System.Windows.Input;
using Pro.Registration.InteropData;
using Pro.UI.Components;

namespace ProPresenter.UI.ViewModels.Preferences
{
    /// <summary>The Updates tab of the preferences.</summary>
    public partial interface IUpdatesVM
    {
        string InstalledVersion { get; }

        string UpdateDate { get; }

        bool NotifyUpdatesAvailable { get; set; }

        ReleaseChannel SelectedChannel { get; set; }

        bool HasUpdates { get; }

        ICommand<ReleaseChannel> SelectChannelCommand { get; }

        ICommand CheckUpdatesCommand { get; }

        ICommand ShowReleaseNotesCommand { get; }

        ICommand DownloadUpdateCommand { get; }
    }
}
