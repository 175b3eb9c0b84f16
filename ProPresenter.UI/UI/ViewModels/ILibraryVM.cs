/*
 * Adds to ILibraryVM parameterless commands for playlists, libraries, exports, triggered items and
 * PCO playlists; only ExportPlaylistCommand is typed, taking the IPlaylist<ProPresenterCue> it
 * exports. The others are WPF ICommand members, while the typed one comes from Pro.UI.Components.
 */
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.UI.ViewModels
{
    public partial interface ILibraryVM
    {
        ICommand NewPlaylistCommand { get; }
        ICommand NewLibraryCommand { get; }
        ICommand ExportToPro7Command { get; }
        ICommand ExportToBundleCommand { get; }
        ICommand ExportToTextCommand { get; }
        ICommand<IPlaylist<ProPresenterCue>> ExportPlaylistCommand { get; }
        ICommand ShowTriggeredPresentationCommand { get; }
        ICommand ShowTriggeredAnnouncementCommand { get; }
        ICommand RevealInLibraryCommand { get; }
        ICommand RefreshPCOPlaylistCommand { get; }
        ICommand ConvertPCOPlaylistCommand { get; }
    }
}
