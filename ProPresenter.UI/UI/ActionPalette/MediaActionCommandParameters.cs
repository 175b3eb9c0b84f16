using ProPresenter.DO.Media;
using ProPresenter.UI.Thumbnails;

namespace ProPresenter.UI.ActionPalette
{
    /// <summary>A kind of media action dropped on a slide's thumbnail.</summary>
    public class MediaActionCommandParameters
    {
        public Thumbnail TargetThumbnail { get; set; }
        public MediaType MediaType { get; set; }
        public bool DroppedBefore { get; set; }
        public bool DroppedOutside { get; set; }
    }
}
