using ProPresenter.DO.Actions;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Cues
{
    /// <summary>A playlist item that plays one media file, as the media bin holds them.</summary>
    public class MediaCue : ProPresenterCue, IMediaCue
    {
        public MediaCue()
            : this(new MediaAction())
        {
        }

        public MediaCue(MediaAction mediaAction)
        {
            MediaAction = mediaAction;
            Name = mediaAction?.Name;
        }

        public MediaAction MediaAction { get; set; }

        public MediaCue(MediaBase media)
            : this(new MediaAction(media))
        {
        }
    

        /// <summary>The input a live video cue shows.</summary>
        public ProPresenter.DO.LiveVideo.LiveVideoInput LiveVideoInput => MediaAction?.LiveVideo?.LiveVideo.Input;
    }
}
