using ProPresenter.DO.Import;

namespace ProPresenter.DO.Media.Sample
{
    /// <summary>One downloaded file of the sample content: the entry it belongs to, where it goes, where it is.</summary>
    public class DownloadData
    {
        public SampleData Data { get; set; }

        public PlaylistLocation Location { get; set; }

        public string FileDestination { get; set; }

        public bool Success { get; set; }
    }
}
