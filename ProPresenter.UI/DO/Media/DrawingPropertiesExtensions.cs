using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace ProPresenter.DO.Media
{
    /// <summary>The still of visual media, for the views (kept off DrawingProperties, which is saved as JSON).</summary>
    public static class DrawingPropertiesExtensions
    {
        extension(DrawingProperties drawing)
        {
            /// <summary>The media's still, read from its PreviewSource; null when there is none.</summary>
            public BitmapSource PreviewImage => File.Exists(drawing.PreviewSource) ? new BitmapImage(new Uri(Path.GetFullPath(drawing.PreviewSource))) : null;
        }
    }
}
