/*
 * Builds the chord chart filter: the PDF pattern first, then every image extension, in one entry.
 */
using System.Linq;

namespace Pro.Common.FileSystem
{
    public static partial class FileFilters
    {
        public static string ChordChartFileFilter => "Chord charts|*.pdf;" + string.Join(";", ImageExtensions.Select(e => "*" + e));
    }
}
