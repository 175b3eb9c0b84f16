using ProPresenter.Controller.Triggering;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Presentation;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        /// <summary>Shows the slide of the options' presentation on the slide layer, with the presentation's transition (the Bible's for Bible slides).</summary>
        public void TriggerSlide(ArrangedCue slide, SlideTriggerOptions options, int index)
        {
            if (slide == null)
            {
                return;
            }
            var transition = options.Presentation?.SelectedTransition ?? (options.Presentation is DO.Bibles.BiblePresentation ? _manager.BibleTransition : null);
            _manager.ProCore.ShowSlide(slide.Source.SlideAction.Slide.ID, index, transition?.Name, transition?.Duration ?? 0.0);
            _manager.ActiveSlidePresentation = options.Presentation;
            _manager.ActiveSlides.Clear();
            _manager.ActiveSlides.Add(slide);
            _manager.ActiveSlide = slide;
        }
    }
}
