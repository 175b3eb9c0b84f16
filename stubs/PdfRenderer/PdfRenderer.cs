// Stand-in for the native PDF renderer (chord charts): it opens a PDF file and counts its pages from its text; it renders nothing.
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Pro.PDF
{
    /// <summary>Stand-in for the native PDF renderer: opens a PDF file and counts its pages.</summary>
    public class PdfRenderer : IDisposable
    {
        public PdfRenderer(string fileName)
        {
            FileName = fileName;
            PageCount = Math.Max(1, Regex.Matches(File.ReadAllText(fileName), @"/Type\s*/Page\b").Count);
        }

        public string FileName { get; }

        public int PageCount { get; }

        public void Dispose()
        {
        }
    }
}
