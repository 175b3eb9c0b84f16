using ProPresenter.DO.Cues;
using ProPresenter.DO.Presentation;

namespace ProPresenter.UI.Workspace
{
    /// <summary>An item that stands for a whole presentation: in a playlist, or the Bible's working one.</summary>
    public class DocumentCue : ProPresenterCue, IDocumentCue
    {
        public DocumentCue(PresentationBase presentation, bool isPlaylistItem, bool isTemporary)
        {
            DocumentAction = new DocumentAction { Presentation = presentation };
            IsPlaylistItem = isPlaylistItem;
            IsTemporary = isTemporary;
            Name = presentation?.Name;
        }

        public DocumentAction DocumentAction { get; }

        public bool IsPlaylistItem { get; }

        /// <summary>A presentation that is not kept in a library (the Bible's working one).</summary>
        public bool IsTemporary { get; }
    }
}
