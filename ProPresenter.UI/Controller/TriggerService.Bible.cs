/*
 * Shows a slide with a transition picked by fallback, then runs the slide's own actions unless the
 * options skip them.
 */
using ProPresenter.Controller.Playback;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Bibles;

namespace ProPresenter.Controller
{
    public partial class TriggerService
    {
        /// <summary>Shows the slide with its own transition, else its presentation's, else the Bible's (Bible slides) or the global one.</summary>
        public void TriggerSlide(ArrangedCue slide, SlideTriggerOptions options, int index)
        {
            if (slide == null)
            {
                return;
            }
            // The options' presentation wins; with none given, the slide's own parent presentation
            // is used.
            var presentation = options.Presentation ?? slide.Source.ParentPresentation;
            // Example: a slide with no transition of its own, in a Bible presentation with none
            // set, gets the manager's Bible transition; in any other presentation it gets the
            // foreground one.
            var transition = slide.Source.SlideAction?.Slide?.SelectedTransition ?? presentation?.SelectedTransition ?? (presentation is BiblePresentation ? _manager.BibleTransition : _manager.ForegroundTransition);
            _manager.ActiveSlidePresentation = options.Presentation;
            _manager.ActiveSlideParent = ItemOf(slide);
            SlidePlayback.Show(_manager, slide, transition, index);
            // Actions run only after the slide has been shown.
            if (!options.SkipActions)
            {
                TriggerSlideActions(slide);
            }
        }
    }
}
