/*
 * Builds the video dialog filter, with one pattern for each video extension, joined with ";".
 */
using System.Linq;

namespace Pro.Common.FileSystem
{
    public static partial class FileFilters
    {
        public static string VideoFilter => "Videos|" + string.Join(";", VideoExtensions.Select(e => "*" + e));
    }
}
