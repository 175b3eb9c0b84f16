// Stand-in for Renewed Vision's content server (sample content, themes): it serves the files of a local
// folder (Folder, by default resources/SampleContent): a download of an address gets the file of that
// name there, and sample.json lists the sample content.
using System.IO;

namespace Stubs.Services
{
    public static class ContentService
    {
        public static string Folder { get; set; } = Path.Combine("resources", "SampleContent");

        /// <summary>The local file the address names, or null when the server has none.</summary>
        public static string Download(string url)
        {
            var file = Path.Combine(Folder, Path.GetFileName(url.TrimEnd('/')));
            return File.Exists(file) ? file : null;
        }
    }
}
