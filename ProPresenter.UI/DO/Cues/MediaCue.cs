using System.ComponentModel;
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
        }

        private MediaAction _mediaAction;

        /// <summary>What the item plays; the item's name follows the action's.</summary>
        public MediaAction MediaAction
        {
            get => _mediaAction;
            set
            {
                if (_mediaAction != null)
                {
                    _mediaAction.PropertyChanged -= OnActionChanged;
                }
                _mediaAction = value;
                if (value != null)
                {
                    value.PropertyChanged += OnActionChanged;
                    Name = value.Name;
                }
            }
        }

        private void OnActionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MediaAction.Name))
            {
                Name = MediaAction.Name;
            }
        }

        public MediaCue(MediaBase media)
            : this(new MediaAction(media))
        {
        }

        /// <summary>A copy with an action of its own, whose name it follows.</summary>
        public override object Clone()
        {
            var clone = (MediaCue)base.Clone();
            clone.MediaAction = (MediaAction)MediaAction.Clone();
            return clone;
        }
    

        /// <summary>The input a live video cue shows.</summary>
        public ProPresenter.DO.LiveVideo.LiveVideoInput LiveVideoInput => MediaAction?.LiveVideo?.LiveVideo.Input;
    }
}
