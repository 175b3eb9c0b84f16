namespace ProPresenter.DO.Slide.Links
{
    /// <summary>What of each RSS item a feed link shows.</summary>
    public enum RssFeedContentMode
    {
        Title,
        TitleAndDescription
    }
}
