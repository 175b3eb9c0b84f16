namespace ProPresenter.DO.Cues
{
    /// <summary>An item that stands for a whole document (a presentation in a playlist).</summary>
    public interface IDocumentCue
    {
        DocumentAction DocumentAction { get; }
    }
}
