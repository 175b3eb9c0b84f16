namespace ProPresenter.DO.Cues
{
    /// <summary>What a placeholder stands for: a presentation linked to it, or nothing yet.</summary>
    public class PlaceholderAction
    {
        public DocumentCue LinkedDocument { get; set; }

        public void Unlink()
        {
            LinkedDocument = null;
        }
    }
}
