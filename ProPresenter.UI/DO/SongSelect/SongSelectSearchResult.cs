namespace ProPresenter.DO.SongSelect
{
    /// <summary>A song found on CCLI SongSelect.</summary>
    public partial class SongSelectSearchResult
    {
        public string SongID { get; set; }

        public string Title { get; set; }
    }
}
