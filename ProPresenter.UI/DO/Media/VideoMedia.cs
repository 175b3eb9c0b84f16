namespace ProPresenter.DO.Media
{
    /// <summary>A video file.</summary>
    public class VideoMedia : VisualMedia, IVideoMedia
    {
        public VideoMedia()
        {
            MediaType = MediaType.Video;
        }

        public VideoProperties Video { get; set; } = new VideoProperties();
    }
}
