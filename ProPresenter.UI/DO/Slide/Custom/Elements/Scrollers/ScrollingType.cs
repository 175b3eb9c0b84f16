namespace ProPresenter.DO.Slide.Custom.Elements.Scrollers
{
    /// <summary>The way scrolling text moves.</summary>
    public enum ScrollingType
    {
        Leftward,
        Rightward,
        Upward,
        Downward
    }
}
