/*
 * Declares triggering a slide on its own, and background or audio media cues taken from a playlist
 * of presentation cues.
 */
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        void TriggerSlide(ArrangedCue slide);

        void TriggerBackground(MediaCue cue, Playlist<ProPresenterCue> playlist);

        void TriggerAudio(MediaCue cue, Playlist<ProPresenterCue> playlist);
    }
}
