using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private Playlist<MediaCue> _activeVisualPlaylist;

        /// <summary>The media bin's shown playlist; media imports go into it.</summary>
        public Playlist<MediaCue> ActiveVisualPlaylist
        {
            get => _activeVisualPlaylist;
            set => SetValue(nameof(ActiveVisualPlaylist), ref _activeVisualPlaylist, value);
        }
    }
}
