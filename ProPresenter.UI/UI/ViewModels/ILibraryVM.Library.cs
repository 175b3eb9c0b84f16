/*
 * Declares the library part of ILibraryVM: libraries and their playlists, one active library,
 * playlist and cue alongside observable multi-selections, a filter text with its count text, the
 * new-presentation view model, and the commands. The selections have no setter, so bindings change
 * their contents instead of replacing them. Commands typed with ICommand<T> receive their library,
 * playlist, cue or drop parameters; the rest take none.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Input;
using Pro.UI.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.LibraryView;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The library panel: libraries, playlists and their items.</summary>
    public partial interface ILibraryVM : INotifyPropertyChanged
    {
        LibraryCollection Libraries { get; }
        LibraryPlaylistCollection Playlists { get; }
        Library ActiveLibrary { get; set; }
        IPlaylist<ProPresenterCue> ActivePlaylist { get; set; }
        ProPresenterCue ActiveCue { get; set; }
        ProPresenterCue SelectedCue { get; set; }
        ObservableCollection<Library> SelectedLibraries { get; }
        ObservableCollection<IPlaylist<ProPresenterCue>> SelectedPlaylists { get; }
        ObservableCollection<ProPresenterCue> SelectedCues { get; }
        string FilterText { get; set; }
        string ItemsCountText { get; }
        INewPresentationVM NewPresentationVM { get; }
        ICommand DeleteLibraryCommand { get; }
        ICommand NewGroupFolderCommand { get; }
        ICommand NewHeaderCommand { get; }
        ICommand NewPlaceholderCommand { get; }
        ICommand DeletePlaylistCommand { get; }
        ICommand DuplicatePlaylistCommand { get; }
        ICommand CopyCuesCommand { get; }
        ICommand PasteCuesCommand { get; }
        ICommand DuplicateCuesCommand { get; }
        ICommand DeleteCuesCommand { get; }
        ICommand UnhideAllItemsCommand { get; }
        ICommand<Library> SelectLibraryCommand { get; }
        ICommand<IPlaylist<ProPresenterCue>> SelectPlaylistCommand { get; }
        ICommand<DropFilesCommandParameters> DropFilesCommand { get; }
        ICommand<DropFilesCommandParameters> DropPlaylistFilesCommand { get; }
        /// <summary>
        /// AddToPlaylistCommand takes the concrete Playlist&lt;ProPresenterCue&gt;, not the
        /// IPlaylist that SelectPlaylistCommand takes, so a caller holding only an IPlaylist must
        /// cast it.
        /// </summary>
        ICommand<Playlist<ProPresenterCue>> AddToPlaylistCommand { get; }
        ICommand<Library> MoveToLibraryCommand { get; }
        ICommand<Library> AddToLibraryCommand { get; }
        /// <summary>
        /// Takes a MediaCue, as the TriggerMediaItemCommand of IMediaLibraryVM does.
        /// </summary>
        ICommand<MediaCue> TriggerMediaItemCommand { get; }
        ICommand<ProPresenterCue> HideItemCommand { get; }
        ICommand<ProPresenterCue> ShowItemCommand { get; }

        /// <summary>The selected presentations (the active one when none is selected).</summary>
        IEnumerable<IDocumentCue> SelectedActiveCues { get; }
    }
}
