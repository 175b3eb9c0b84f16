namespace ProPresenter.DO.Media
{
    /// <summary>Media that shows a live video input.</summary>
    public interface ILiveVideoMedia
    {
        LiveVideoProperties LiveVideo { get; }
    }
}
