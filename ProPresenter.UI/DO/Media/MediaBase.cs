namespace ProPresenter.DO.Media
{
    /// <summary>A media file.</summary>
    public class MediaBase
    {
        public string Path { get; set; }

        public MediaType MediaType { get; set; }
    }
}
