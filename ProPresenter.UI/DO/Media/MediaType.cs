/*
 * CameraFeed shares LiveVideo's value 5, so Video2D is 6.
 */
namespace ProPresenter.DO.Media
{
    public enum MediaType
    {
        Unknown,
        Image,
        Video,
        Audio,
        ImageSequence,
        LiveVideo,
        CameraFeed = LiveVideo,
        Video2D
    }
}
