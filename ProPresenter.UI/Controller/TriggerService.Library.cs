using ProPresenter.Controller.Triggering;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        /// <summary>Plays the media item on the background layer, from the library panel.</summary>
        public void TriggerBackground(MediaCue cue, Playlist<ProPresenterCue> playlist, CueLocation location)
        {
            TriggerBackground(cue, playlist);
        }

        public void TriggerAudio(MediaCue cue, Playlist<ProPresenterCue> playlist, CueLocation location)
        {
            TriggerAudio(cue, playlist);
        }
    }
}
