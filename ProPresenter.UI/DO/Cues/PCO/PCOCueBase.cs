using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Cues.PCO
{
    /// <summary>An item of a PCO playlist, linked to its plan item until unlinked.</summary>
    public abstract class PCOCueBase : ProPresenterCue, ILinkableCue, IDocumentCue, IMediaCue
    {
        public string PCOItemID { get; set; }

        public DocumentAction DocumentAction { get; set; }

        public MediaAction MediaAction { get; set; }

        /// <summary>The presentation attached to the plan item, if any.</summary>
        public string Attachment { get; set; }

        public bool IsLinked => PCOItemID != null;

        /// <summary>A linked item with a presentation the plan doesn't have yet.</summary>
        public bool NeedsUpload => IsLinked && DocumentAction?.Presentation?.SourceFile != null && Attachment != System.IO.Path.GetFileName(DocumentAction.Presentation.SourceFile.Path);

        public void UnlinkItem()
        {
            PCOItemID = null;
        }
    }
}
