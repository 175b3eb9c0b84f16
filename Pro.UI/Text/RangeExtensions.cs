using System;
using System.Linq;

namespace Pro.Text
{
    /// <summary>Text ranges are character ranges of a document's AllText (paragraphs joined by line breaks).</summary>
    public static class RangeExtensions
    {
        /// <summary>The range's start and end in a text of the length, kept inside it.</summary>
        public static (int Start, int End) Clamp(this Range range, int length)
        {
            var start = Math.Clamp(range.Start.GetOffset(length), 0, length);
            return (start, Math.Clamp(range.End.GetOffset(length), start, length));
        }

        /// <summary>Whether any range selects characters, not only a caret position.</summary>
        public static bool ContainsSelection(this Range[] ranges) =>
            ranges != null && ranges.Any(r => r.End.IsFromEnd || r.End.Value > r.Start.Value);

        public static RangeSelectionType GetRangeSelectionType(this Range[] ranges, TextDocument document)
        {
            var length = document.AllText.Length;
            if (ranges != null && ranges.Any(r => r.Clamp(length) == (0, length)))
            {
                return RangeSelectionType.All;
            }
            return ranges.ContainsSelection() ? RangeSelectionType.Partial : RangeSelectionType.None;
        }
    }
}
