/*
 * Video media with both video and audio settings, each a fresh instance; its constructor fixes the
 * kind as Video.
 */
namespace ProPresenter.DO.Media
{
    /// <summary>A video file.</summary>
    public class VideoMedia : VisualMedia, IVideoMedia, IAudioMedia
    {
        public VideoMedia()
        {
            MediaType = MediaType.Video;
        }

        public VideoProperties Video { get; set; } = new VideoProperties();
    

        public AudioProperties Audio { get; set; } = new AudioProperties();
    }
}
