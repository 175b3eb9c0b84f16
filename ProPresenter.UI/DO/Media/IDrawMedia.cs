namespace ProPresenter.DO.Media
{
    /// <summary>Media drawn on the output.</summary>
    public interface IDrawMedia
    {
        DrawingProperties Drawing { get; }

        bool SupportsCustomScale { get; }
    }
}
