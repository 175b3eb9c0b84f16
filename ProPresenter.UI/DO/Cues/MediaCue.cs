using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Cues
{
    /// <summary>A playlist item that plays one media file.</summary>
    public class MediaCue : ProPresenterCue
    {
        public MediaCue(MediaAction mediaAction)
        {
            MediaAction = mediaAction;
        }

        public MediaAction MediaAction { get; }
    }
}
