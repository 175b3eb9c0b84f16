/*
 * Exposes the library collections from DataVault and the manager's active library playlist through
 * one service, and builds calendar and song-matching helpers from the manager when none are passed
 * in.
 */
using LibraryCollection = ProPresenter.DO.Librarian.LibraryCollection;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.General;
using ProPresenter.DO.PCO;
using Pro.Common.Components;
using ProPresenter.Controller;
using ProPresenter.DO.Playlists;

namespace ProPresenter.ViewModels
{
    public class LibraryService : LinkedNotifyPropertyChangedBase, ILibraryService
    {
        private readonly CoreManager _manager;

        public DO.Librarian.LibraryCollection Libraries => DataVault.LibraryCollection;
        public LibraryPlaylistCollection Playlists => DataVault.LibraryPlaylistCollection;

        public ICalendarService Calendar { get; }
        public IExportService Export { get; } = new ExportService();
        public IMatchSongsInteractor MatchSongsInteractor { get; }


        /// <summary>
        /// Keeps no state of its own: every read and write goes to the manager.
        /// </summary>
        public Playlist<ProPresenterCue> ActivePlaylist
        {
            get => _manager.ActiveLibraryPlaylist;
            set => _manager.ActiveLibraryPlaylist = value;
        }

        public LibraryService(CoreManager manager, ICalendarService calendarService = null, IMatchSongsInteractor matchSongsInteractor = null)
        {
            _manager = manager;
            // A null argument falls back to an instance built from the manager, so callers can
            // inject substitutes.
            Calendar = calendarService ?? new CalendarService(manager, null);
            MatchSongsInteractor = matchSongsInteractor ?? new MatchSongsInteractor(manager.PCOConsumer, manager.ProCore);

            LinkProperties("ActiveLibraryPlaylist", "ActivePlaylist");
            // Subscribed after LinkProperties, so the name pair is registered before any manager
            // event reaches RaiseLinkedValues.
            manager.PropertyChanged += RaiseLinkedValues;
        }
    }
}
