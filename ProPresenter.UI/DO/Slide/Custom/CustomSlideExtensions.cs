using System.Linq;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Custom
{
    public static class CustomSlideExtensions
    {
        /// <summary>The slide's first text element (the first with text when nonEmpty); null when it has none.</summary>
        public static TextElement GetPrimaryTextElement(this CustomSlide slide, bool nonEmpty)
        {
            var texts = slide.Elements.OfType<TextElement>();
            return nonEmpty ? texts.FirstOrDefault(t => !string.IsNullOrEmpty(t.Text?.AllText)) : texts.FirstOrDefault();
        }

        /// <summary>The slide's largest shape with text that lies inside the slide; null when it has none.</summary>
        public static ClosedBezierPath GetLargestTextElementInBounds(this CustomSlide slide) =>
            slide.Elements.OfType<ClosedBezierPath>()
                .Where(e => e.Text.AllText.Length > 0 && e.Position.X >= 0 && e.Position.Y >= 0 &&
                            e.Position.X + e.Size.X <= slide.Size.X && e.Position.Y + e.Size.Y <= slide.Size.Y)
                .OrderByDescending(e => e.Size.X * e.Size.Y)
                .FirstOrDefault();
    }
}
