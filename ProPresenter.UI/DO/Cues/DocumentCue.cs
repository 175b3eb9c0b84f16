using ProPresenter.DO.Presentation;

namespace ProPresenter.DO.Cues
{
    /// <summary>A presentation as an item of a library or playlist.</summary>
    public partial class DocumentCue : ProPresenterCue, IDocumentCue
    {
        public DocumentCue(PresentationBase presentation)
        {
            DocumentAction = new DocumentAction { Presentation = presentation };
            Name = presentation.Name;
        }

        public DocumentAction DocumentAction { get; private set; }

        /// <summary>An item of a presentation kept in no library when temporary (the Bible's working one).</summary>
        public DocumentCue(PresentationBase presentation, bool isPlaylistItem, bool isTemporary)
            : this(presentation)
        {
            IsPlaylistItem = isPlaylistItem;
            IsTemporary = isTemporary;
        }

        public bool IsPlaylistItem { get; }

        public bool IsTemporary { get; }
    }
}
