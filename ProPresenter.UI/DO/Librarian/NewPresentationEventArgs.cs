using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Librarian
{
    /// <summary>A new presentation was made; a handler may keep it from being selected.</summary>
    public class NewPresentationEventArgs
    {
        public NewPresentationEventArgs(DocumentCue document)
        {
            Document = document;
        }

        public DocumentCue Document { get; }

        public bool ShouldActivate { get; set; } = true;
    }
}
