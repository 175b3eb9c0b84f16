using System.IO;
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
    }
}
