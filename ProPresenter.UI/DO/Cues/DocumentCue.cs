using ProPresenter.DO.Presentation;

namespace ProPresenter.DO.Cues
{
    /// <summary>A presentation as an item of a library or playlist.</summary>
    public class DocumentCue : ProPresenterCue, IDocumentCue
    {
        public DocumentCue(PresentationBase presentation)
        {
            DocumentAction = new DocumentAction { Presentation = presentation };
            Name = presentation.Name;
        }

        public DocumentAction DocumentAction { get; private set; }
    }
}
