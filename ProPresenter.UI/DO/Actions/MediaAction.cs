using ProPresenter.DO.Media;

namespace ProPresenter.DO.Actions
{
    /// <summary>The action of a media cue: playing its media.</summary>
    public class MediaAction
    {
        public MediaBase Media { get; set; }

        public System.Guid ID { get; set; } = System.Guid.NewGuid();

        [System.Text.Json.Serialization.JsonIgnore]
        public AudioMedia AudioMedia => Media as AudioMedia;
    }
}
