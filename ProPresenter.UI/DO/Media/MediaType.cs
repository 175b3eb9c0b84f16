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
        CameraFeed,
        Video2D
    }
}
