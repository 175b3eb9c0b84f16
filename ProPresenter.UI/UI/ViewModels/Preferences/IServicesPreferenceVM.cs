/*
 * The same shape repeats for PCO, SongSelect and MultiTracks: each service has a login label
 * string, a parameterless login/logout command, and its own Toggle…Authorization event with no
 * arguments.
 */
using System;
using System.Windows.Input;

namespace ProPresenter.UI.ViewModels.Preferences
{
    /// <summary>The Services tab: PCO, SongSelect and MultiTracks sign-in, plan options, target library.</summary>
    public interface IServicesPreferenceVM
    {
        event Action ToggleMultiTracksAuthorization;

        event Action ToggleSongSelectAuthorization;

        event Action TogglePCOAuthorization;

        string PCOLoginLabel { get; }

        string SongSelectLoginLabel { get; }

        string MultiTracksLoginLabel { get; }

        ICommand PCOLoginLogoutCommand { get; }

        ICommand SongSelectLoginLogoutCommand { get; }

        ICommand MultiTracksLoginLogoutCommand { get; }
    }
}
