using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Cues
{
    /// <summary>A cue that plays a media item, as the media bin holds them.</summary>
    public class MediaCue : Cue
    {
        public MediaAction MediaAction { get; set; } = new MediaAction();
    }
}
