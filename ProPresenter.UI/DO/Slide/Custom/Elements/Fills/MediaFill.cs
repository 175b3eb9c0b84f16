/*
 * Fill showing a visual media item; Media stays null until one is set.
 */
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Slide.Custom.Elements.Fills
{
    /// <summary>An image or video filling a shape.</summary>
    public class MediaFill : Fill
    {
        private VisualMedia _media;

        public override FillType Type => FillType.Media;

        public VisualMedia Media
        {
            get => _media;
            set => Change(ref _media, value, v => Media = v);
        }
    }
}
