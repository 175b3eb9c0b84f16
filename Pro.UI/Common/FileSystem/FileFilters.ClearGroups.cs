/*
 * Builds the image dialog filter, with one "*"+extension pattern for each image extension.
 */
using System.Linq;

namespace Pro.Common.FileSystem
{
    public static partial class FileFilters
    {
        public static string ImageOnlyFilter => "Images|" + string.Join(";", ImageExtensions.Select(e => "*" + e));
    }
}
