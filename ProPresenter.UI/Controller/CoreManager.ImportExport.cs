using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private Playlist<ProPresenterCue> _activeLibraryPlaylist;
        private Playlist<MediaCue> _activeVisualPlaylist;

        /// <summary>The playlist shown in the library panel; imports add their presentations to it.</summary>
        public Playlist<ProPresenterCue> ActiveLibraryPlaylist
        {
            get => _activeLibraryPlaylist;
            set => SetValue(nameof(ActiveLibraryPlaylist), ref _activeLibraryPlaylist, value);
        }

        /// <summary>The media bin's shown playlist; media imports go into it.</summary>
        public Playlist<MediaCue> ActiveVisualPlaylist
        {
            get => _activeVisualPlaylist;
            set => SetValue(nameof(ActiveVisualPlaylist), ref _activeVisualPlaylist, value);
        }
    }
}
