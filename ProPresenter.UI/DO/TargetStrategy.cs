namespace ProPresenter.DO
{
    /// <summary>What a text style is copied from or applied to.</summary>
    public enum TargetStrategy
    {
        ElementOnly,
        SelectedSlides,
        AllSlides,
        AllElements,
        AutomaticSlide,
        AutomaticAll
    }
}
