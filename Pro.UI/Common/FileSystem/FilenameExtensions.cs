using System;
using System.IO;
using System.Linq;

namespace Pro.Common.FileSystem
{
    public static class FilenameExtensions
    {
        public static bool IsMediaFile(this string path)
        {
            return FileFilters.HasExtension(path, FileFilters.VisualExtensions.Concat(FileFilters.AudioExtensions).ToArray());
        }

        /// <summary>Whether the extension (".pro") or file is a presentation.</summary>
        public static bool IsProPresentationFile(this string extensionOrPath)
        {
            return string.Equals(Path.GetExtension(extensionOrPath), ".pro", StringComparison.OrdinalIgnoreCase) || string.Equals(extensionOrPath, ".pro", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The name with the characters a file name can't hold replaced by "_".</summary>
        public static string SanitizeFilename(this string name)
        {
            return string.Concat((name ?? string.Empty).Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == '/' || c == '\\' ? '_' : c));
        }

        /// <summary>Whether the file is a presentation bundle (.proBundle).</summary>
        public static bool IsProBundleFile(this string path)
        {
            return string.Equals(Path.GetExtension(path), ".proBundle", StringComparison.OrdinalIgnoreCase);
        }
    }
}
