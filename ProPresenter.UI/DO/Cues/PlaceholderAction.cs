namespace ProPresenter.DO.Cues
{
    /// <summary>What a placeholder stands for: a presentation linked to it, or nothing yet.</summary>
    public class PlaceholderAction
    {
        public DocumentCue LinkedDocument { get; set; }

        public Media.MediaBase LinkedMedia { get; set; }

        public void Unlink()
        {
            LinkedDocument = null;
            LinkedMedia = null;
        }

        public void LinkDocument(Presentation.PresentationBase presentation)
        {
            LinkedMedia = null;
            LinkedDocument = presentation == null ? null : new DocumentCue(presentation, true, false);
        }

        public void LinkMedia(Media.MediaBase media)
        {
            LinkedDocument = null;
            LinkedMedia = media;
        }
    }
}
