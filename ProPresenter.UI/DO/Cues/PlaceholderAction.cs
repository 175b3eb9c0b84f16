namespace ProPresenter.DO.Cues
{
    /// <summary>What a placeholder stands for: a presentation linked to it, or nothing yet.</summary>
    public class PlaceholderAction
    {
        /// <summary>Raised after each link or unlink.</summary>
        public event System.Action Linked;

        public DocumentCue LinkedDocument { get; set; }

        public Media.MediaBase LinkedMedia { get; set; }

        public void Unlink() => Link(null, null);

        public void LinkDocument(Presentation.PresentationBase presentation) => Link(presentation == null ? null : new DocumentCue(presentation, true, false), null);

        public void LinkMedia(Media.MediaBase media) => Link(null, media);

        private void Link(DocumentCue document, Media.MediaBase media)
        {
            LinkedDocument = document;
            LinkedMedia = media;
            Linked?.Invoke();
        }
    }
}
