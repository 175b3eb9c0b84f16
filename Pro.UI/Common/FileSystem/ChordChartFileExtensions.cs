/*
 * Tells by extension, ignoring case, whether a path is a chord chart, which is a PDF or any image
 * type.
 */
namespace Pro.Common.FileSystem
{
    public static class ChordChartFileExtensions
    {
        public static bool IsPDFFile(this string path) => FileFilters.HasExtension(path, new[] { ".pdf" });

        public static bool IsImageFile(this string path) => FileFilters.HasExtension(path, FileFilters.ImageExtensions);

        public static bool IsChordChartFile(this string path) => path.IsPDFFile() || path.IsImageFile();
    }
}
