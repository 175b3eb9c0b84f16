using System.IO;
using System.Windows;
using System.Windows.Media;
using Pro.Common.Mathematics;
using System.Windows.Media.Imaging;

namespace Pro.Common.Utility
{
    /// <summary>Converts images between encoded bytes and bitmaps.</summary>
    public static class ImageHelper
    {
        /// <summary>Decodes an encoded image (PNG, JPEG, ...).</summary>
        public static BitmapSource ToBitmapSource(byte[] data)
        {
            var image = new BitmapImage();
            using (var stream = new MemoryStream(data))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        /// <summary>Encodes a bitmap as PNG.</summary>
        public static byte[] ToPngBytes(BitmapSource image)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>Lays the visual out at the size and draws it into a bitmap (frozen when asked, to cross threads).</summary>
        public static BitmapSource RenderVisual(UIElement visual, Vector2<double> size, bool freeze)
        {
            visual.Measure(new Size(size.X, size.Y));
            visual.Arrange(new Rect(0, 0, size.X, size.Y));
            var bitmap = new RenderTargetBitmap((int)size.X, (int)size.Y, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            if (freeze)
            {
                bitmap.Freeze();
            }
            return bitmap;
        }
    }
}
