using ProPresenter.DO.Media;

namespace ProPresenter.DO.Slide.Custom.Elements.Fills
{
    /// <summary>An image or video filling a shape.</summary>
    public class MediaFill : Fill
    {
        public VisualMedia Media { get; set; }
    }
}
