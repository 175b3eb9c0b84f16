using ProPresenter.Controller.Playback;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Bibles;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        /// <summary>Shows the slide of the options' presentation with the presentation's transition (the Bible's for Bible slides).</summary>
        public void TriggerSlide(ArrangedCue slide, SlideTriggerOptions options, int index)
        {
            if (slide == null)
            {
                return;
            }
            var transition = options.Presentation?.SelectedTransition ?? (options.Presentation is BiblePresentation ? _manager.BibleTransition : null);
            _manager.ActiveSlidePresentation = options.Presentation;
            SlidePlayback.Show(_manager, slide, transition, index);
            if (!options.SkipActions)
            {
                TriggerSlideActions(slide);
            }
        }
    }
}
