/*
 * Maps a media trigger layer to the core layer it plays on. Foreground and TopmostLayer share
 * graphics layer 2, and Audio goes to the audio layer.
 */
using ProPresenter.DO.Media;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller.Extensions
{
    public static class TriggerLayerExtensions
    {
        /// <summary>The core layer media of the trigger layer plays on.</summary>
        public static ProLayerIndex ToProLayerIndex(this TriggerLayer layer)
        {
            switch (layer)
            {
                case TriggerLayer.Foreground:
                case TriggerLayer.TopmostLayer:
                    return ProLayerIndex.ProLayerGraphics2;
                case TriggerLayer.Audio:
                    return ProLayerIndex.ProLayerAudio;
                // Every other value, including any undefined one cast to TriggerLayer, lands on
                // graphics layer 1.
                default:
                    return ProLayerIndex.ProLayerGraphics1;
            }
        }
    }
}
