/*
 * Declares the media bin's playlists as a VisualPlaylistCollection, one selected playlist and item
 * beside multi-selections of each, a search text, and commands; only AddLiveVideoMediaCommand
 * takes a parameter, a LiveVideoInput.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Playlists;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The media bin's playlists and the selection in them.</summary>
    public partial interface IMediaPlaylistVM
    {
        VisualPlaylistCollection Playlists { get; }

        IPlaylist<MediaCue> SelectedPlaylist { get; set; }

        /// <summary>
        /// Get-only, so bindings change the contents rather than replace the collection.
        /// </summary>
        ObservableCollection<IPlaylist<MediaCue>> SelectedPlaylists { get; }

        ObservableCollection<MediaCue> SelectedPlaylistItems { get; }

        MediaCue SelectedPlaylistItem { get; set; }

        string SearchText { get; set; }

        ICommand DeletePlaylistCommand { get; }

        ICommand DuplicatePlaylistCommand { get; }

        ICommand<LiveVideoInput> AddLiveVideoMediaCommand { get; }
    }
}
