namespace ProPresenter.DO.Slide.Links
{
    /// <summary>What a slide-count link counts.</summary>
    public enum SlideCountType
    {
        WorshipSlide,
        Slide,
        Group
    }
}
