using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Pro.Common.FileSystem;
using Pro.Common.Logging;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.Export
{
    /// <summary>
    /// Writes themes (as one .proTheme archive, a folder per theme).
    /// </summary>
    public class ExportProcess
    {
        private readonly List<Theme> _themes;
        private readonly string _path;
        private readonly Action _completed;

        public ExportProcess(IEnumerable<Theme> themes, string path, Action completed)
        {
            _themes = themes.ToList();
            _path = path;
            _completed = completed;
        }

        public void StartExport()
        {
            if (_themes != null)
            {
                ExportThemes();
                return;
            }
        }

        /// <summary>Each theme as a folder of the archive: its Theme.json and its assets.</summary>
        private void ExportThemes()
        {
            var file = Path.HasExtension(_path) ? _path : _path + FileFilters.ProThemeExtension;
            File.Delete(file);
            using (var zip = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                foreach (var theme in _themes)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(theme.Name + "/" + Theme.FileName).Open()))
                    {
                        writer.Write(theme.ToJson());
                    }
                    var assets = theme.Folder == null ? null : theme.GetAssetPath();
                    if (Directory.Exists(assets))
                    {
                        foreach (var asset in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
                        {
                            zip.CreateEntryFromFile(asset, theme.Name + "/Assets/" + Path.GetRelativePath(assets, asset).Replace('\\', '/'));
                        }
                    }
                }
            }
            Log.Info("Exported {0} themes to {1}", _themes.Count, file);
            _completed?.Invoke();
        }
    }
}
