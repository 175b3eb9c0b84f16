using ProPresenter.DO.Media;

namespace ProPresenter.DO.Actions
{
    /// <summary>Plays a media file on the layer its type goes to.</summary>
    public class MediaAction
    {
        public MediaBase Media { get; set; }
    }
}
