using System;
using System.IO;

namespace Pro.PPTViewer
{
    /// <summary>Finds the PowerPoint Viewer, that imports PowerPoint files where PowerPoint is not installed.</summary>
    public static class ViewerFinder
    {
        public const string ViewerExecutable = "PPTVIEW.EXE";

        /// <summary>Whether the path (the viewer's program, or the folder it is in) holds the viewer.</summary>
        public static bool IsValidViewer(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            var file = Directory.Exists(path) ? Path.Combine(path, ViewerExecutable) : path;
            return File.Exists(file) && string.Equals(Path.GetFileName(file), ViewerExecutable, StringComparison.OrdinalIgnoreCase);
        }
    }
}
