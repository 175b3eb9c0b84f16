/*
 * Exposes the audio playlists with single and multiple selection of playlists and of their media
 * cue items. It adds a search text and read-only labels for item count and total play length.
 * Commands delete or duplicate playlists and select the playlist passed as parameter.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The playlists of the audio bin and what is selected in them.</summary>
    public partial interface IAudioPlaylistVM : INotifyPropertyChanged
    {
        AudioPlaylistCollection Playlists { get; }

        IPlaylist<MediaCue> SelectedPlaylist { get; set; }

        ObservableCollection<IPlaylist<MediaCue>> SelectedPlaylists { get; }

        MediaCue SelectedPlaylistItem { get; set; }

        ObservableCollection<MediaCue> SelectedPlaylistItems { get; }

        string SearchText { get; set; }

        string ItemCountLabel { get; }

        string TotalPlayLength { get; }

        ICommand DeletePlaylistCommand { get; }

        ICommand DuplicatePlaylistCommand { get; }

        ICommand<IPlaylist<MediaCue>> SelectPlaylistCommand { get; }
    }
}
