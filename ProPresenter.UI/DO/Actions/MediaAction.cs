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
            set => SetValue(ref _triggerLayer, value, nameof(TriggerLayer));
        }

        [JsonIgnore]
        public bool IsGraphicMedia => Media is VisualMedia;

        [JsonIgnore]
        public LiveVideoMedia LiveVideo => Media as LiveVideoMedia;

        [JsonIgnore]
        public AudioMedia AudioMedia => Media as AudioMedia;

        public override ActionType ActionType => ActionType.Media;

        public override bool Validate(out string message)
        {
            message = null;
            if (Media == null || Media is LiveVideoMedia || File.Exists(Media.SourceFile?.FullPath))
            {
                return Media != null;
            }
            message = LocalizedStrings.Get("ACTION_MEDIA_MISSING", Media.SourceFile?.FullPath);
            return false;
        }

        public VisualMedia VisualMedia => Media as VisualMedia;
    }
}
