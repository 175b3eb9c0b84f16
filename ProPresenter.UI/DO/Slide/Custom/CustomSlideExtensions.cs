using System.Linq;
using Pro.Common.Mathematics;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Custom
{
    public static class CustomSlideExtensions
    {
        /// <summary>The slide's text: the texts of its text elements and text shapes, in order, one per line; empty when it has none.</summary>
        public static string GetText(this CustomSlide slide) =>
            string.Join("\n", slide.Elements.Select(e => (e as TextElement)?.Text?.AllText ?? (e as ClosedBezierPath)?.Text?.AllText).Where(t => !string.IsNullOrWhiteSpace(t)));

        /// <summary>Puts the text in the slide's first shape, or in a new text shape inset from the slide's edges when it has none.</summary>
        public static void SetText(this CustomSlide slide, string text)
        {
            var element = slide.Elements.OfType<ClosedBezierPath>().FirstOrDefault();
            if (element == null)
            {
                element = new ClosedBezierPath { Name = "Text", Position = new Vector2<double>(slide.Size.X * 0.05, slide.Size.Y * 0.05), Size = new Vector2<double>(slide.Size.X * 0.9, slide.Size.Y * 0.9) };
                slide.Elements.Add(element);
            }
            element.Text.AllText = text;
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
