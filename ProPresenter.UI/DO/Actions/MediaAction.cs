using ProPresenter.DO.Media;

namespace ProPresenter.DO.Actions
{
    /// <summary>The action of a media cue: playing its media.</summary>
    public class MediaAction
    {
        public MediaBase Media { get; set; }

        /// <summary>How long the media plays.</summary>
        public System.TimeSpan MediaDuration { get; set; }
    }
}
