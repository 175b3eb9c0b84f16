using ProPresenter.DO.Actions;
using ProPresenter.DO.Media;
using ProPresenter.DO.PCO;

namespace ProPresenter.DO.Cues.PCO
{
    /// <summary>An item of a PCO playlist, linked to its plan item until unlinked.</summary>
    public abstract class PCOCueBase : ProPresenterCue, ILinkableCue, IDocumentCue, IMediaCue
    {
        public string PCOItemID { get; set; }

        /// <summary>The plan item this cue stands for.</summary>
        public PCOPlanItem PCOItem { get; set; }

        public DocumentAction DocumentAction { get; set; }

        public MediaAction MediaAction { get; set; }

        /// <summary>The presentation attached to the plan item, if any.</summary>
        public string Attachment { get; set; }

        /// <summary>Whether a presentation or media is linked to the item.</summary>
        public bool IsLinked => DocumentAction != null || MediaAction != null;

        /// <summary>A plan item with a presentation the plan doesn't have yet.</summary>
        public bool NeedsUpload => PCOItemID != null && DocumentAction?.Presentation?.SourceFile != null && Attachment != System.IO.Path.GetFileName(DocumentAction.Presentation.SourceFile.Path);

        public void LinkDocument(Presentation.PresentationBase presentation)
        {
            DocumentAction = new DocumentAction { Presentation = presentation };
            MediaAction = null;
        }

        public void LinkMedia(MediaBase media)
        {
            MediaAction = new MediaAction(media);
            DocumentAction = null;
        }

        public void UnlinkItem()
        {
            DocumentAction = null;
            MediaAction = null;
        }
    }
}
