// Stand-in for Microsoft PowerPoint (or the PowerPoint Viewer) saving a presentation's slides as images: it reads the
// slide count from the .pptx (its ppt/slides/slideN.xml parts) and writes one plain image for each slide.
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using ProPresenterCore.ProCore.Interop;

namespace Microsoft.Office.Interop.PowerPoint
{
    public static class PresentationImages
    {
        /// <summary>Saves each slide of the file as a PNG image of the size into the folder (Slide1.png, ...); returns their paths in order.</summary>
        public static string[] SaveAs(string file, string folder, int width, int height)
        {
            using var zip = ZipFile.OpenRead(file);
            var count = zip.Entries.Count(e => Regex.IsMatch(e.FullName, @"^ppt/slides/slide\d+\.xml$"));
            Directory.CreateDirectory(folder);
            return Enumerable.Range(1, count).Select(i =>
            {
                var path = Path.Combine(folder, $"Slide{i}.png");
                SlideImageRenderer.RenderToFile(width, height, path);
                return path;
            }).ToArray();
        }
    }
}
