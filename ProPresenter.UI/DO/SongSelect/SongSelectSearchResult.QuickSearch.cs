namespace ProPresenter.DO.SongSelect
{
    public partial class SongSelectSearchResult : ISongSelectSearchResult
    {
        /// <summary>The CCLI song number (the song id); null when it is not a number.</summary>
        public int? SongNumber => int.TryParse(SongID, out var number) ? number : null;

        public string Authors { get; set; }
    }
}
