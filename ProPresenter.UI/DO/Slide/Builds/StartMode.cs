namespace ProPresenter.DO.Slide.Builds
{
    /// <summary>When a build starts.</summary>
    public enum StartMode
    {
        WithClick,
        AfterLast,
        WithLast,
        WithSlide
    }
}
