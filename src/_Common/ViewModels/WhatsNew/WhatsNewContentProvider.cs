/*
 * Maps versions to What's New files by scanning resources/Whats New once, on first use. Each
 * subfolder whose name parses as a Version, such as 7.2, becomes a key for its files, and other
 * folders are skipped.
 */
using ProPresenter.UI.ViewModels.WhatsNew;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ProPresenter.ViewModels.WhatsNew
{
    public class WhatsNewContentProvider : IWhatsNewContentProvider
    {
        private readonly Lazy<Dictionary<Version, string[]>> _contents;

        /// <summary>
        /// The highest folder version found; reading it triggers the scan if it has not run yet.
        /// </summary>
        public Version LatestVersion => _contents.Value.Keys.Max();

        public WhatsNewContentProvider()
        {
            Dictionary<Version, string[]> getContent()
            {
                var dict = new Dictionary<Version, string[]>();

                foreach (var folder in Directory.GetDirectories("resources/Whats New"))
                {
                    if (Version.TryParse(Path.GetFileName(folder), out var version))
                    {
                        dict.Add(version, Directory.GetFiles(folder));
                    }
                }

                return dict;
            }

            _contents = new Lazy<Dictionary<Version, string[]>>(getContent);
        }

        public string[] GetContent(Version version)
        {
            // Versions with no folder give an empty array rather than null.
            if (!_contents.Value.TryGetValue(version, out var content))
                return Array.Empty<string>();

            return content;
        }
    }
}
