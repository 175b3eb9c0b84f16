/*
 * Exports themes, presentations or playlists to the given path. Each constructor fills only its
 * own list, and StartExport picks the work by which list is non-null, checking themes first, then
 * playlists, otherwise presentations. The work runs through ExportPrompt, which may show progress,
 * and ExportComplete is raised after any kind finishes. Only the theme export also calls the
 * completed callback passed to its constructor. A path that already has an extension is used as
 * given; otherwise the format's extension is appended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Pro.Common.FileSystem;
using Pro.Common.Logging;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.Export
{
    /// <summary>
    /// Writes themes (as one .proTheme archive, a folder per theme), presentations (as .pro files into a folder,
    /// as one .proBundle, or as plain text) or playlists (as a .proPlaylist, with or without their media).
    /// </summary>
    public class ExportProcess
    {
        private readonly List<Theme> _themes;
        private readonly string _path;
        private readonly Action _completed;
        private readonly List<PresentationBase> _presentations;
        private readonly List<IPlaylist<ProPresenterCue>> _playlists;
        private readonly DocumentExportOption _option;
        private readonly bool _includeMedia;

        /// <summary>
        /// This is the only constructor that takes a completion callback.
        /// </summary>
        public ExportProcess(IEnumerable<Theme> themes, string path, Action completed)
        {
            _themes = themes.ToList();
            _path = path;
            _completed = completed;
        }

        public ExportProcess(IEnumerable<IDocumentCue> presentations, DocumentExportOption option, string path)
        {
            // Cues without a DocumentAction or without a presentation are dropped.
            _presentations = presentations.Select(d => d.DocumentAction?.Presentation).Where(p => p != null).ToList();
            _option = option;
            _path = path;
        }

        public ExportProcess(IEnumerable<IPlaylist<ProPresenterCue>> playlists, bool includeMedia, string path)
        {
            _playlists = playlists.ToList();
            _includeMedia = includeMedia;
            _path = path;
        }

        /// <summary>Raised once the export is written.</summary>
        public event Action ExportComplete;

        /// <summary>
        /// The export is handed to ExportPrompt.Run, which decides how it runs and who shows its
        /// progress.
        /// </summary>
        public void StartExport() => ExportPrompt.Run(this, () =>
        {
            if (_themes != null)
            {
                ExportThemes();
            }
            else if (_playlists != null)
            {
                PlaylistArchive.Write(_playlists, _includeMedia, WithExtension(PlaylistArchive.Extension));
            }
            else
            {
                ExportPresentations();
            }
            // This is raised for all three kinds, after the write returns without an exception.
            ExportComplete?.Invoke();
        });

        /// <summary>Each theme as a folder of the archive: its Theme.json and its assets.</summary>
        private void ExportThemes()
        {
            // Example: "C:/out/Themes" becomes "C:/out/Themes" plus the proTheme extension, while
            // "C:/out/a.zip" is kept as is.
            var file = Path.HasExtension(_path) ? _path : _path + FileFilters.ProThemeExtension;
            // Any existing file is deleted first, because ZipArchiveMode.Create opens the file as
            // a new one and fails when it already exists. File.Delete does not throw when there is
            // no file.
            File.Delete(file);
            using (var zip = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                foreach (var theme in _themes)
                {
                    // Each theme's JSON goes into a folder named after the theme, as
                    // theme.Name/Theme.FileName.
                    using (var writer = new StreamWriter(zip.CreateEntry(theme.Name + "/" + Theme.FileName).Open()))
                    {
                        writer.Write(theme.ToJson());
                    }
                    // A theme without a Folder gives null, and Directory.Exists(null) is false, so
                    // no assets are added.
                    var assets = theme.Folder == null ? null : theme.GetAssetPath();
                    if (Directory.Exists(assets))
                    {
                        foreach (var asset in Directory.GetFiles(assets, "*", SearchOption.AllDirectories))
                        {
                            // The asset's path relative to the assets folder is kept, with
                            // backslashes turned into the forward slashes zip entry names use.
                            zip.CreateEntryFromFile(asset, theme.Name + "/Assets/" + Path.GetRelativePath(assets, asset).Replace('\\', '/'));
                        }
                    }
                }
            }
            Log.Info("Exported {0} themes to {1}", _themes.Count, file);
            _completed?.Invoke();
        }

        private void ExportPresentations()
        {
            switch (_option)
            {
                case DocumentExportOption.ProPresentation:
                    Directory.CreateDirectory(_path);
                    // Each file is named after its presentation, so two presentations with the
                    // same name end up in one file.
                    _presentations.ForEach(p => File.WriteAllText(Path.Combine(_path, p.Name + PresentationFile.Extension), Json(p)));
                    break;
                case DocumentExportOption.ProBundle:
                    // Like the theme archive, an existing bundle is deleted before it is
                    // recreated.
                    var bundle = WithExtension(".proBundle");
                    File.Delete(bundle);
                    using (var zip = ZipFile.Open(bundle, ZipArchiveMode.Create))
                    {
                        foreach (var presentation in _presentations)
                        {
                            using var writer = new StreamWriter(zip.CreateEntry(presentation.Name + PresentationFile.Extension).Open());
                            writer.Write(Json(presentation));
                        }
                    }
                    break;
                case DocumentExportOption.PlainText:
                    // Each presentation's text ends with its own line breaks, and "\n" separates
                    // one presentation from the next.
                    File.WriteAllText(WithExtension(".txt"), string.Join("\n", _presentations.Select(ToText)));
                    break;
            }
            Log.Info("Exported {0} presentations to {1}", _presentations.Count, _path);
        }

        private string WithExtension(string extension) => Path.HasExtension(_path) ? _path : _path + extension;

        /// <summary>
        /// Casting to object makes the serializer write the runtime type's properties, not only
        /// those of PresentationBase.
        /// </summary>
        private static string Json(PresentationBase presentation) => System.Text.Json.JsonSerializer.Serialize((object)presentation);

        /// <summary>The presentation's name, then each group's name and its slides' texts in order.</summary>
        private static string ToText(PresentationBase presentation)
        {
            // Example: a group "Verse 1" with two custom slides gives a blank line, "Verse 1",
            // then each slide's text. An unnamed group prints "-", and a slide that is not a
            // CustomSlide gives an empty line.
            var text = new StringBuilder().AppendLine(presentation.Name);
            foreach (var group in presentation.ArrangementGroups)
            {
                text.AppendLine().AppendLine(string.IsNullOrEmpty(group.Name) ? "-" : group.Name);
                group.Cues.ToList().ForEach(c => text.AppendLine((c.SlideAction.Slide as CustomSlide)?.GetText()));
            }
            return text.ToString();
        }
    }
}
