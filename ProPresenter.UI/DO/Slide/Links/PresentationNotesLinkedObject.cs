namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The notes of the presentation on screen.</summary>
    public class PresentationNotesLinkedObject : LinkedTextObjectBase
    {

        public override LinkedTextType LinkedTextType => LinkedTextType.PresentationNotesText;

        public override string GetText() => SlideOf(Manager?.ActiveSlide)?.Notes ?? string.Empty;
    }
}
