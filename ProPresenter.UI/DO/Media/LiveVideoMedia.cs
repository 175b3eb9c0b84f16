namespace ProPresenter.DO.Media
{
    /// <summary>A live video input shown as media.</summary>
    public class LiveVideoMedia : MediaBase
    {
        public LiveVideoMedia()
        {
            MediaType = MediaType.LiveVideo;
        }
    }
}
