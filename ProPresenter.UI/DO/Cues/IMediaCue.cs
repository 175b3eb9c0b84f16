using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Cues
{
    /// <summary>An item that plays a media file.</summary>
    public interface IMediaCue
    {
        MediaAction MediaAction { get; }
    }
}
