using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Pro.Localization;

namespace ProPresenter.Windows
{
    /// <summary>The images of the watermark that unregistered copies show on their outputs.</summary>
    public static class WatermarkHelper
    {
        private static BitmapSource _logoImage;

        /// <summary>The logo part: the program's name in a rounded box.</summary>
        public static BitmapSource LogoImage => _logoImage ??= Render("ProPresenter", 48);

        /// <summary>The text part, as the last <see cref="UpdateText"/> made it.</summary>
        public static BitmapSource TextImage { get; private set; }

        /// <summary>Renders the text: "unregistered", or "inactive seat" for a registered copy whose seat is not active.</summary>
        public static void UpdateText(bool isInactiveSeat)
        {
            TextImage = Render(LocalizedStrings.Get(isInactiveSeat ? "WATERMARK_INACTIVE_SEAT_text" : "WATERMARK_UNREGISTERED_text"), 24);
        }

        private static BitmapSource Render(string text, double size)
        {
            var formatted = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), size, Brushes.White, 1.0);
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.DrawRoundedRectangle(new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)), null, new Rect(0, 0, formatted.Width + 20, formatted.Height + 10), 6, 6);
                context.DrawText(formatted, new Point(10, 5));
            }
            var bitmap = new RenderTargetBitmap((int)formatted.Width + 20, (int)formatted.Height + 10, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
