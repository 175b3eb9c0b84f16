using ProPresenter.DO.Cues;
using ProPresenter.DO.General;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;

namespace ProPresenter.ViewModels
{
    /// <summary>What the library panel works on: the libraries, the playlists, the calendar, export and PCO song matching.</summary>
    public interface ILibraryService
    {
        LibraryCollection Libraries { get; }

        LibraryPlaylistCollection Playlists { get; }

        ICalendarService Calendar { get; }

        IExportService Export { get; }

        IMatchSongsInteractor MatchSongsInteractor { get; }

        /// <summary>
        /// This is the only settable member, so the panel changes the active playlist through it.
        /// </summary>
        Playlist<ProPresenterCue> ActivePlaylist { get; set; }
    }
}
