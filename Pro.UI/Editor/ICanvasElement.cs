namespace Pro.Editor
{
    /// <summary>An element an editor canvas shows and lets the user select.</summary>
    public interface ICanvasElement
    {
    }
}
