using Pro.Common.Logging;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        /// <summary>Plays the track of the audio bin on its audio layer.</summary>
        public void TriggerAudio(MediaCue cue, AudioPlaylist playlist)
        {
            Log.Info("Trigger audio {0} ({1})", cue.Name, Source);
            _manager.PlayAudio(cue, playlist);
        }
    }
}
