namespace ProPresenter.DO.Media
{
    /// <summary>A media file.</summary>
    public abstract class MediaBase
    {
        public string Path { get; set; }

        public MediaType MediaType { get; set; }
    }
}
