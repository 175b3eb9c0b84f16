using System.Linq;

namespace Pro.Common.FileSystem
{
    public static partial class FileFilters
    {
        public static string AudioFilter => "Audio|" + string.Join(";", AudioExtensions.Select(e => "*" + e));
    }
}
