/*
 * Holds the media an action plays, the layer it plays on, and its timing and transition. The
 * constructor that takes media picks the audio layer for audio media and the background layer for
 * anything else. The typed getters only cast Media and are left out of JSON. Validate skips the
 * file check for live video and otherwise needs the source file on disk. TakeData only swaps in a
 * new live input when the action already holds live video.
 */
using System.IO;
using System.Text.Json.Serialization;
using Pro.DO.Triggering;
using Pro.Localization;
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Actions
{
    /// <summary>Plays a media file (or shows a live video input) on its layer.</summary>
    public class MediaAction : ActionBase, IScrimSource
    {
        private MediaBase _media;
        private TriggerLayer _triggerLayer = TriggerLayer.Background;

        /// <summary>
        /// Calls ActionFactory.RegisterKinds once, before the type is first used.
        /// </summary>
        static MediaAction()
        {
            ActionFactory.RegisterKinds();
        }

        public MediaAction()
        {
        }

        public MediaAction(MediaBase media)
        {
            Media = media;
            Name = media?.Name;
            // With null media, Name becomes null, and the comparison is false, so the layer is
            // Background.
            TriggerLayer = media?.MediaType == MediaType.Audio ? TriggerLayer.Audio : TriggerLayer.Background;
        }

        public MediaBase Media
        {
            get => _media;
            set => SetValue(ref _media, value, nameof(Media));
        }

        public TriggerLayer TriggerLayer
        {
            get => _triggerLayer;
            // The callback records an undo step that sets TriggerLayer back to the callback's
            // first argument, and a redo step that sets it to the second.
            set => SetValue(ref _triggerLayer, value, nameof(TriggerLayer), (o, n) => UndoStack.Record(() => TriggerLayer = o, () => TriggerLayer = n));
        }

        [JsonIgnore]
        public bool IsGraphicMedia => Media is VisualMedia;

        [JsonIgnore]
        public LiveVideoMedia LiveVideo => Media as LiveVideoMedia;

        [JsonIgnore]
        public AudioMedia AudioMedia => Media as AudioMedia;

        [JsonIgnore]
        public VisualMedia VisualMedia => Media as VisualMedia;

        [JsonIgnore]
        public VideoMedia VideoMedia => Media as VideoMedia;

        public override ActionType ActionType => ActionType.Media;

        public override bool Validate(out string message)
        {
            message = null;
            // With no media the method returns false with a null message. Live video returns true
            // without touching the file system. Any other media returns true only if File.Exists
            // finds its source path.
            if (Media == null || Media is LiveVideoMedia || File.Exists(Media.SourceFile?.FullPath))
            {
                return Media != null;
            }
            message = LocalizedStrings.Get("ACTION_MEDIA_MISSING", Media.SourceFile?.FullPath);
            return false;
        }

        /// <summary>A live video action is edited (its input); other media are not.</summary>
        public override bool IsActionEditable() => LiveVideo != null;

        protected override bool TakeData(object data)
        {
            // Only an action that already holds live video takes new data, and only from a live
            // video input. Media, Name and the other fields stay unchanged otherwise.
            if (LiveVideo == null || !(data is LiveVideo.LiveVideoInput input))
            {
                return false;
            }
            // A new LiveVideoMedia replaces the old one instead of editing it, so the new value
            // goes through the Media setter.
            Media = new LiveVideoMedia { ID = input.ID, Name = input.Name };
            Name = input.Name;
            return true;
        }
    

        private Pro.Common.Time.TimeSlice _duration;
        private Pro.Common.Time.TimeSlice _delayTime;
        private Pro.DO.Transitions.TransitionParameters _selectedTransition;

        private System.TimeSpan _mediaDuration;

        /// <summary>How long the media plays: as set, else the length read from its file.</summary>
        public System.TimeSpan MediaDuration
        {
            // Zero means unset. For example, if nothing was set and the file's metadata says 3
            // minutes, the getter returns 3 minutes. If there is no media or no metadata, it
            // returns zero.
            get => _mediaDuration != System.TimeSpan.Zero ? _mediaDuration : Media?.Metadata?.Duration ?? System.TimeSpan.Zero;
            set => _mediaDuration = value;
        }

        /// <summary>How long media without a timeline (an image, a live input) stays up.</summary>
        public Pro.Common.Time.TimeSlice Duration
        {
            get => _duration;
            set => SetValue(ref _duration, value, nameof(Duration));
        }

        /// <summary>How long after its trigger the media comes up.</summary>
        public Pro.Common.Time.TimeSlice DelayTime
        {
            get => _delayTime;
            set => SetValue(ref _delayTime, value, nameof(DelayTime));
        }

        /// <summary>The transition the media comes up with (null: the layer's own).</summary>
        public Pro.DO.Transitions.TransitionParameters SelectedTransition
        {
            get => _selectedTransition;
            set => SetValue(ref _selectedTransition, value, nameof(SelectedTransition));
        }
    }
}
