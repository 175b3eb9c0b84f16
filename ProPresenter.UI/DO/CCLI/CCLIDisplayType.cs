namespace ProPresenter.DO.CCLI
{
    /// <summary>When the CCLI notice shows: never, on the first slide, on the last, or on both.</summary>
    public enum CCLIDisplayType
    {
        FirstSlide,
        LastSlide,
        FirstAndLastSlide
    }
}
