/*
 * Copies folder trees and makes names fit for files.
 */
using System.IO;
using System.Linq;

namespace Pro.Common.FileSystem
{
    /// <summary>
    /// CopyAll walks down into each subfolder and creates the target folders as it goes;
    /// SanitizeFilename swaps each forbidden character for a replacement string.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>Copies the folder's files and subfolders into the target; a missing source copies nothing.</summary>
        public static void CopyAll(string sourceFolder, string targetFolder, bool overwrite)
        {
            // Backslashes become the platform separator, so Windows-style paths still resolve
            // where the separator is '/'.
            sourceFolder = sourceFolder.Replace('\\', Path.DirectorySeparatorChar);
            if (!Directory.Exists(sourceFolder))
            {
                return;
            }
            // Creates the target and any missing parent folders; it does nothing if they already
            // exist.
            Directory.CreateDirectory(targetFolder);
            foreach (var file in Directory.GetFiles(sourceFolder))
            {
                var target = Path.Combine(targetFolder, Path.GetFileName(file));
                // Without overwrite, an existing target is kept, and File.Copy is never asked to
                // replace it, which would throw.
                if (overwrite || !File.Exists(target))
                {
                    File.Copy(file, target, overwrite);
                }
            }
            foreach (var folder in Directory.GetDirectories(sourceFolder))
            {
                // Each subfolder goes to the same name under the target, with the same overwrite
                // rule.
                CopyAll(folder, Path.Combine(targetFolder, Path.GetFileName(folder)), overwrite);
            }
        }

        /// <summary>The name with each character a file name can't hold replaced.</summary>
        public static string SanitizeFilename(string name, string replacement)
        {
            // Adds the characters Windows forbids to the platform's list, so they are replaced
            // even where the platform allows them.
            var invalid = Path.GetInvalidFileNameChars().Concat(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }).ToArray();
            // Each bad character becomes the whole replacement string; for example, "a:b" with "_"
            // gives "a_b".
            return string.Concat(name.Select(c => invalid.Contains(c) ? replacement : c.ToString()));
        }
    }
}
