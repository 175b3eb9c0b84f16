using Pro.DO.Transitions;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;

namespace ProPresenter.Controller.Playback
{
    /// <summary>Puts a slide on the core's slide layer (on the announcement layer when its item goes there) and notes it as the manager's active slide.</summary>
    public static class SlidePlayback
    {
        public static void Show(CoreManager manager, ArrangedCue slide, TransitionParameters transition, int layerIndex)
        {
            if ((manager.ActiveSlideParent as IDocumentCue)?.DocumentAction?.Destination == OutputDestination.Announcements)
            {
                ShowAnnouncement(manager, slide);
                return;
            }
            manager.ProCore.ShowSlide(slide.Source.SlideAction.Slide.ID, layerIndex, transition?.Name, transition?.Duration ?? 0.0);
            manager.ActiveSlides[OutputDestination.Primary] = slide;
            manager.ShowLinkedTexts(slide.Source.SlideAction.Slide);
        }

        /// <summary>Puts the slide on the announcement layer.</summary>
        public static void ShowAnnouncement(CoreManager manager, ArrangedCue slide)
        {
            manager.ProCore.SetLayerContent(CoreManager.LayerIndex(ClearType.Announcements), slide.Source);
            manager.ActiveSlides[OutputDestination.Announcements] = slide;
        }
    }
}
