namespace ProPresenter.DO.SongSelect
{
    public class SongSelectSearchResult : ISongSelectSearchResult
    {
        public int? SongNumber { get; set; }
        public string Title { get; set; }
        public string Authors { get; set; }
    }
}
