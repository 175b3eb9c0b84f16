namespace ProPresenter.DO
{
    /// <summary>The pages of the quick search.</summary>
    public enum QuickSearchType
    {
        Library,
        SongSelect,
        MultiTracks
    }
}
