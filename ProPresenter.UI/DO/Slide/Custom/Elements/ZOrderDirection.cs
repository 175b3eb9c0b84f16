namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>Where selected elements move in a slide's stacking order.</summary>
    public enum ZOrderDirection
    {
        BringUp,
        BringToTop,
        MoveDown,
        MoveToBottom
    }
}
