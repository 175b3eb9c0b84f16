/*
 * Declares background and audio overloads that also take the cue's CueLocation within its
 * playlist.
 */
using ProPresenter.Controller.Triggering;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        void TriggerBackground(MediaCue cue, Playlist<ProPresenterCue> playlist, CueLocation location);

        void TriggerAudio(MediaCue cue, Playlist<ProPresenterCue> playlist, CueLocation location);
    }
}
