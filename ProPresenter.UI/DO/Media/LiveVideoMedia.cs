namespace ProPresenter.DO.Media
{
    /// <summary>A live video input shown as media.</summary>
    public class LiveVideoMedia : MediaBase
    {
        public LiveVideoMedia()
        {
            MediaType = MediaType.LiveVideo;
        }

        public LiveVideoProperties LiveVideo { get; set; } = new LiveVideoProperties();

        public DrawingProperties Drawing { get; set; } = new DrawingProperties();
    }
}
