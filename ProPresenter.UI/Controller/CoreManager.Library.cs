/*
 * Holds the library panel's selection: the active library, playlist and item. Each is set through
 * SetValue with a callback that raises a matching event carrying the old and the new value. The
 * Planning Center and MultiTracks consumers are created on first access and reused after that.
 */
using System;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.MultiTracks;
using ProPresenter.DO.PCO;
using ProPresenter.DO.Playlists;
using Stubs.Services.PlanningCenter;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private Library _activeLibrary;
        private Playlist<ProPresenterCue> _activeLibraryPlaylist;
        private ProPresenterCue _activePlaylistItem;
        private PCOConsumer _pcoConsumer;
        private MultiTracksConsumer _multiTracksConsumer;

        /// <summary>Raised with the old and the new value.</summary>
        public event Action<Library, Library> ActiveLibraryChanged;

        public event Action<Playlist<ProPresenterCue>, Playlist<ProPresenterCue>> ActivePlaylistChanged;

        public event Action<ProPresenterCue, ProPresenterCue> ActivePlaylistItemChanged;

        /// <summary>The library shown in the library panel.</summary>
        public Library ActiveLibrary
        {
            get => _activeLibrary;
            // SetValue hands the lambda the previous and the new value, and the lambda forwards
            // both to ActiveLibraryChanged.
            set => SetValue(nameof(ActiveLibrary), ref _activeLibrary, value, (o, n) => ActiveLibraryChanged?.Invoke(o, n));
        }

        /// <summary>The playlist shown in the library panel.</summary>
        public Playlist<ProPresenterCue> ActiveLibraryPlaylist
        {
            get => _activeLibraryPlaylist;
            set => SetValue(nameof(ActiveLibraryPlaylist), ref _activeLibraryPlaylist, value, (o, n) => ActivePlaylistChanged?.Invoke(o, n));
        }

        /// <summary>The selected library or playlist item.</summary>
        public ProPresenterCue ActivePlaylistItem
        {
            get => _activePlaylistItem;
            set => SetValue(nameof(ActivePlaylistItem), ref _activePlaylistItem, value, (o, n) => ActivePlaylistItemChanged?.Invoke(o, n));
        }

        /// <summary>
        /// The folder path is passed as a delegate, so the service can read the preference's
        /// current value each time it invokes it, not the value when the consumer was created.
        /// </summary>
        public PCOConsumer PCOConsumer => _pcoConsumer ??= new PCOConsumer(new PlanningCenterService(() => DO.Preferences.Services.Settings.PlanningCenterFolderPath));

        public MultiTracksConsumer MultiTracksConsumer => _multiTracksConsumer ??= new MultiTracksConsumer();
    }
}
