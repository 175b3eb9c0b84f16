/*
 * Exposes the inspected media cue's fade-in and fade-out flags and its audio map over media
 * channels and buses.
 */
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels.CueInspector
{
    public interface IAudioVM
    {
        MediaCue ActiveMediaCue { get; set; }

        bool ShouldFadeIn { get; set; }

        bool ShouldFadeOut { get; set; }

        Pro.DO.Audio.AudioMap<Pro.DO.Audio.MediaChannel, Pro.DO.Audio.Bus> AudioMap { get; }
    }
}
