/*
 * Gathers what the slide editors need from outside themselves: paste rules, the output controller,
 * masks, web-fill drawing, and the triggering of slides, props and stage screens.
 */
using Pro.Common.Mathematics;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Masks;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Slide.Custom.Elements.Fills;

namespace ProPresenter.ViewModels
{
    /// <summary>What the slide editors reach of the program: outputs, masks, triggering, the clipboard rule.</summary>
    public interface IEditorService
    {
        /// <summary>
        /// What may be pasted follows the editor's EditMode, which IPasteStrategy carries as a
        /// settable property.
        /// </summary>
        IPasteStrategy PasteStrategy { get; }

        ssAPIOutput OutputController { get; }

        MaskCollection Masks { get; }

        void DrawWebFill(HTMLFill fill, Vector2<double> size);

        void TriggerSlide(ArrangedCue slide, bool overrideEnable, bool suppressGoToNext);

        void TriggerProp(ArrangedCue prop);

        void AssignStageScreen(ScreenArrangementBase screen, SlideCue slideCue);
    }
}
