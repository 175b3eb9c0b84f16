/*
 * Exposes the account's user name and status and the plugin version as strings. Commands log in,
 * log out, download, and check for updates.
 */
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels.Preferences
{
    /// <summary>The Resi tab of the preferences.</summary>
    public partial interface IResiVM
    {
        string UserName { get; }

        string AccountStatus { get; }

        string PluginVersion { get; }

        ICommand LoginCommand { get; }

        ICommand LogoutCommand { get; }

        ICommand DownloadCommand { get; }

        ICommand CheckUpdateCommand { get; }
    }
}
