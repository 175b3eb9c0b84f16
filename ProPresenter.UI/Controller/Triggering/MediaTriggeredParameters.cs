/*
 * Carries a layer, its resource state, and the graphic or audio media on it, as settable
 * properties with no logic.
 */
using ProPresenter.DO.Media;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller.Triggering
{
    /// <summary>Media went on or came off a layer.</summary>
    public class MediaTriggeredParameters
    {
        public ProLayerIndex Layer { get; set; }

        public ProResourceState ResourceState { get; set; }

        public MediaBase GraphicMedia { get; set; }

        public AudioMedia AudioMedia { get; set; }
    }
}
