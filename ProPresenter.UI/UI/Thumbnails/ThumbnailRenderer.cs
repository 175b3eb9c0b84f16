/*
 * Renders one bitmap per arranged cue at a given pixel width. The background is the slide's
 * colour, or black when the slide uses none. Each closed-path element's text is drawn at its
 * scaled position. The work is synchronous: the callback gets the finished list before
 * RenderThumbnails returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.UI.Thumbnails
{
    /// <summary>Draws slide thumbnails: the slide's background and its text elements' text in their places.</summary>
    public static class ThumbnailRenderer
    {
        public static void RenderThumbnails(IEnumerable<ArrangedCue> cues, double width, Action<IList<BitmapSource>> completed)
        {
            completed(cues.Select(c => Render(c, width)).ToList());
        }

        private static BitmapSource Render(ArrangedCue cue, double width)
        {
            var slide = cue.Source.SlideAction.Slide;
            // Example: a width of 320 on a 1920-wide slide gives a scale of 1/6. A 1080-high slide
            // then becomes a 320 by 180 bitmap, and 48-point text becomes 8.
            var scale = width / slide.Size.X;
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                var background = slide.UseBackgroundColor ? Color.FromArgb(slide.BackgroundColor.A, slide.BackgroundColor.R, slide.BackgroundColor.G, slide.BackgroundColor.B) : Colors.Black;
                context.DrawRectangle(new SolidColorBrush(background), null, new System.Windows.Rect(0, 0, width, slide.Size.Y * scale));
                // Only the ClosedBezierPath elements of a CustomSlide are drawn; any other slide
                // gets its background alone.
                foreach (var element in ((slide as CustomSlide)?.Elements ?? Enumerable.Empty<SlideElement>()).OfType<ClosedBezierPath>())
                {
                    var text = new FormattedText(element.Text.AllText, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("Segoe UI"), 48 * scale, Brushes.White, 1.0)
                    {
                        MaxTextWidth = Math.Max(1, element.Size.X * scale)
                    };
                    context.DrawText(text, new System.Windows.Point(element.Position.X * scale, element.Position.Y * scale));
                }
            }
            // Sizes are truncated to integers and kept at least 1, so a tiny width still gives a
            // valid bitmap; at 96 DPI one unit is one pixel.
            var bitmap = new RenderTargetBitmap(Math.Max(1, (int)width), Math.Max(1, (int)(slide.Size.Y * scale)), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }
    }
}
