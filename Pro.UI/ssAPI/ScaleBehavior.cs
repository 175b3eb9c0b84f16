namespace Pro.ssAPI
{
    /// <summary>How media is scaled to the screen.</summary>
    public enum ScaleBehavior
    {
        Fit,
        Fill,
        Stretch,
        Center
    }
}
