using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        public void TriggerSlide(ArrangedCue slide)
        {
            if (slide != null)
            {
                _manager.ActiveSlide = slide;
            }
        }

        public void TriggerBackground(MediaCue cue, Playlist<ProPresenterCue> playlist)
        {
            _manager.ActiveMediaPlaylist = playlist;
            _manager.ActiveBackground = cue;
        }

        public void TriggerAudio(MediaCue cue, Playlist<ProPresenterCue> playlist)
        {
            _manager.ActiveMediaPlaylist = playlist;
            _manager.ActiveAudio = cue;
        }
    }
}
