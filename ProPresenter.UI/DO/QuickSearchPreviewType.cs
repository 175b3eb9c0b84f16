namespace ProPresenter.DO
{
    /// <summary>How a quick search result is previewed: as slides, as text, or as song lyrics.</summary>
    public enum QuickSearchPreviewType
    {
        Original,
        Content,
        Song
    }
}
