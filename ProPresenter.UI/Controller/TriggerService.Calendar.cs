/*
 * Entry points that set the manager's active playlist and item before playing, plus a slide
 * overload that runs the slide's actions and uses its own presentation.
 */
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        /// <summary>A calendar event's slide goes out as a clicked one does.</summary>
        public void TriggerSlide(ArrangedCue slide) => TriggerSlide(slide, new Triggering.SlideTriggerOptions(false, false, null), 0);

        public void TriggerBackground(MediaCue cue, Playlist<ProPresenterCue> playlist)
        {
            // The active playlist and background are set before TriggerMedia starts playback.
            _manager.ActiveMediaPlaylist = playlist;
            _manager.ActiveBackground = cue;
            _manager.TriggerMedia(cue);
        }

        public void TriggerAudio(MediaCue cue, Playlist<ProPresenterCue> playlist)
        {
            _manager.ActiveMediaPlaylist = playlist;
            _manager.ActiveAudio = cue;
            // Only the cue is passed on, with no audio playlist.
            _manager.PlayAudio(cue, null);
        }
    }
}
