/*
 * Lists the image, video and audio extensions the program takes, and builds dialog filters from
 * them as "Label|*.a;*.b".
 */
using System;
using System.IO;
using System.Linq;

namespace Pro.Common.FileSystem
{
    /// <summary>The kinds of files the program takes, by extension, and their file-dialog filters.</summary>
    public static partial class FileFilters
    {
        public static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".webp" };

        public static readonly string[] VideoExtensions = { ".mp4", ".mov", ".m4v", ".avi", ".wmv", ".mkv", ".webm" };

        public static readonly string[] AudioExtensions = { ".mp3", ".wav", ".m4a", ".aac", ".wma", ".flac" };

        /// <summary>
        /// A new array is built on each read, with the images first and then the videos.
        /// </summary>
        public static string[] VisualExtensions => ImageExtensions.Concat(VideoExtensions).ToArray();

        public static string VisualFilter => "Media|" + string.Join(";", VisualExtensions.Select(e => "*" + e));

        public static bool HasExtension(string path, string[] extensions)
        {
            // Path.GetExtension keeps the dot, so the lists hold dotted extensions; "A.JPG"
            // matches ".jpg", and a null path gives an empty extension and false.
            return extensions.Contains(Path.GetExtension(path ?? string.Empty), StringComparer.OrdinalIgnoreCase);
        }

        public static string ImageFilter => "Images|" + string.Join(";", ImageExtensions.Select(e => "*" + e));

        public static string TextFilter => "Text|*.txt";
    }
}
