using Pro.DO.Transitions;
using ProPresenter.DO;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.Controller.Playback
{
    /// <summary>Puts a slide on the core's slide layer and notes it as the manager's active slide.</summary>
    public static class SlidePlayback
    {
        public static void Show(CoreManager manager, ArrangedCue slide, TransitionParameters transition, int layerIndex)
        {
            manager.ProCore.ShowSlide(slide.Source.SlideAction.Slide.ID, layerIndex, transition?.Name, transition?.Duration ?? 0.0);
            manager.ActiveSlides[OutputDestination.Primary] = slide;
            manager.ShowLinkedTexts(slide.Source.SlideAction.Slide);
        }
    }
}
