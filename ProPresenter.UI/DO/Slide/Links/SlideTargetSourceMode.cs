/*
 * Slide and Current are aliases of CurrentSlide, and Next is an alias of FollowingSlide, so they
 * share those values.
 */
namespace ProPresenter.DO.Slide.Links
{
    /// <summary>Which slide a slide-text link reads.</summary>
    public enum SlideTargetSourceMode
    {
        CurrentSlide,
        Slide = CurrentSlide,
        Current = CurrentSlide,
        FollowingSlide,
        Next = FollowingSlide,
        TargetClipLabel,
        ShowPreview
    }
}
