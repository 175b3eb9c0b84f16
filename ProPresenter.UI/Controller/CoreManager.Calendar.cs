using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private ArrangedCue _activeSlide;
        private MediaCue _activeBackground;
        private MediaCue _activeAudio;
        private Playlist<ProPresenterCue> _activeMediaPlaylist;

        /// <summary>The slide on the audience outputs.</summary>
        public ArrangedCue ActiveSlide
        {
            get => _activeSlide;
            set => SetValue(nameof(ActiveSlide), ref _activeSlide, value);
        }

        /// <summary>The media on the background layer.</summary>
        public MediaCue ActiveBackground
        {
            get => _activeBackground;
            set => SetValue(nameof(ActiveBackground), ref _activeBackground, value);
        }

        /// <summary>The media on the audio layer.</summary>
        public MediaCue ActiveAudio
        {
            get => _activeAudio;
            set => SetValue(nameof(ActiveAudio), ref _activeAudio, value);
        }

        /// <summary>The playlist the playing media came from.</summary>
        public Playlist<ProPresenterCue> ActiveMediaPlaylist
        {
            get => _activeMediaPlaylist;
            set => SetValue(nameof(ActiveMediaPlaylist), ref _activeMediaPlaylist, value);
        }
    }
}
