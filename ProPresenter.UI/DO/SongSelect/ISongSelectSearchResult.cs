namespace ProPresenter.DO.SongSelect
{
    /// <summary>A song found on SongSelect.</summary>
    public interface ISongSelectSearchResult
    {
        int? SongNumber { get; }
        string Title { get; }
        string Authors { get; }
    }
}
