/*
 * Builds the audio filter, and a single "Media" filter that lists the image, video and then audio
 * patterns.
 */
using System.Linq;

namespace Pro.Common.FileSystem
{
    public static partial class FileFilters
    {
        public static string AudioFilter => "Audio|" + string.Join(";", AudioExtensions.Select(e => "*" + e));

        public static string MediaFileFilter => "Media|" + string.Join(";", VisualExtensions.Concat(AudioExtensions).Select(e => "*" + e));
    }
}
