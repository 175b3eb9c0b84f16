/*
 * Declares playing a media cue as audio from an audio playlist.
 */
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.Controller
{
    public partial interface ITriggering
    {
        void TriggerAudio(MediaCue cue, AudioPlaylist playlist);
    }
}
