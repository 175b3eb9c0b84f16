/*
 * Gives editor view models one object for core operations: drawing a web fill, triggering slides
 * and props, assigning stage screens and reading output masks. Most calls pass straight to the
 * CoreManager or its output configuration. Slide and prop triggering goes through a TriggerService
 * built from the same manager in the constructor.
 */
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Masks;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.UI.ViewModels;
using Pro.Common.Mathematics;

namespace ProPresenter.ViewModels
{
    public class EditorService : IEditorService
    {
        private readonly CoreManager _manager;
        public IPasteStrategy PasteStrategy { get; }
        private readonly ITriggering _service;
        public ssAPIOutput OutputController { get; }

        public MaskCollection Masks
        {
            // Read through the manager on each access, so a replaced output configuration is
            // picked up.
            get { return _manager.OutputConfiguration.Masks; }
        }

        public EditorService(CoreManager manager, ssAPIOutput outputController, IPasteStrategy pasteStrategy)
        {
            _manager = manager;
            // Built here from the same manager rather than passed in, so triggering acts on the
            // manager this service wraps.
            _service = new TriggerService(manager);
            OutputController = outputController;
            PasteStrategy = pasteStrategy;
        }

        public void DrawWebFill(HTMLFill fill, Vector2<double> size)
        {
            _manager.DrawWebFill(fill, size);
        }

        public void TriggerSlide(ArrangedCue slide, bool overrideEnable, bool suppressGoToNext)
        {
            // The two flags are bundled, in this order, into a SlideTriggerOptions before the
            // call.
            _service.TriggerSlide(slide, new Controller.Triggering.SlideTriggerOptions(overrideEnable, suppressGoToNext));
        }

        public void TriggerProp(ArrangedCue prop)
        {
            _service.TriggerProp(prop);
        }

        public void AssignStageScreen(ScreenArrangementBase screen, SlideCue slideCue)
        {
            _manager.OutputConfiguration.StageScreenLayoutMap.AssignScreen(screen, slideCue);
        }
    }
}
