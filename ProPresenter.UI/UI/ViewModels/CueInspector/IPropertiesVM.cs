/*
 * Exposes the active media cue's scale behaviour and play rate, both settable.
 */
using Pro.ssAPI;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels.CueInspector
{
    public interface IPropertiesVM
    {
        MediaCue ActiveMediaCue { get; set; }

        ScaleBehavior ScaleBehavior { get; set; }

        double PlayRate { get; set; }
    }
}
