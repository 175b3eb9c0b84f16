/*
 * Runs a batch of import requests in order and routes each by file type. The file-list
 * constructors wrap text, .pro, .proBundle and PowerPoint files in DocumentFileRequest, whose
 * Import copies the file and then calls ImportDocumentFile, and wrap .proTheme archives in
 * ThemeImport; any other request imports itself. Text files are only collected during the loop.
 * Once the loop ends, ImportTextDocuments asks for their options and adds the resulting
 * presentations. After that, ImportAll raises ImportComplete, calls the completion callback and
 * calls ImportPrompt.ImportCompleted, in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using Pro.Common.FileSystem;
using Pro.Common.Logging;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Presentation;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO.Import
{
    /// <summary>Imports a batch of files, one after another; a file that fails is logged and skipped.</summary>
    public class ImportProcess
    {
        private readonly List<IImportRequest> _requests;
        private readonly Action _onCompleted;

        /// <summary>
        /// Every other constructor chains to this one; the requests are copied into a list that
        /// later constructors append to or replace entries in.
        /// </summary>
        public ImportProcess(IEnumerable<IImportRequest> requests, Action onCompleted = null, object owner = null)
        {
            _requests = requests.ToList();
            _onCompleted = onCompleted;
        }

        /// <summary>
        /// ImportPrompt.Run may queue ImportAll on the UI loop and show progress, so the import may
        /// still be running when this returns.
        /// </summary>
        public void StartImport() => ImportPrompt.Run(this, ImportAll);

        private void ImportAll()
        {
            foreach (var request in _requests)
            {
                // Cancel is checked only between requests, so a request already running finishes.
                if (ImportCanceled)
                {
                    break;
                }
                try
                {
                    request.Import();
                    // A file wrapped in a DocumentFileRequest is unwrapped so the playlist step
                    // and CompletedRequests see its FileImportRequest; a ThemeImport gives null
                    // and is not recorded.
                    var file = (request as DocumentFileRequest)?.Request ?? request as FileImportRequest;
                    if (file != null)
                    {
                        ImportPlaylistFile(file);
                        // A file counts as completed only if neither its import nor the playlist
                        // step threw.
                        _completed.Add(file);
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged with its message and the loop moves on, so the remaining
                    // requests still run.
                    Log.Warning("Could not import {0}: {1}", request, ex.Message);
                }
            }
            // For the file-list constructors this is ImportTextDocuments, so text presentations
            // exist before ImportComplete and the callbacks run.
            _onCompleted?.Invoke();
            ImportComplete?.Invoke(this);
            _completedCallback?.Invoke(this);
            ImportPrompt.ImportCompleted(this);
        }

        public delegate void ResolveConflictHandler(RequestHandlerType handlerType, string name, out bool applyToAll, out bool skip, out bool overwrite, out bool abort);

        /// <summary>Imports one file: a theme goes into the themes folder, asking the provider when its name is taken.</summary>
        public ImportProcess(FileImportRequest request)
            : this(new IImportRequest[] { request })
        {
            // Swapping out the plain request makes the archive get unpacked into the themes folder
            // instead of copied.
            if (IsTheme(request.Path))
            {
                _requests[0] = new ThemeImport(this, request.Path);
            }
        }

        public bool ShowProgressDialog { get; set; } = true;

        public ResolveConflictHandler ResolveConflictProvider { get; set; } = ImportPrompt.ResolveConflict;

        /// <summary>Raised once every file of the batch is done.</summary>
        public event Action<ImportProcess> ImportComplete;

        private class ThemeImport : IImportRequest
        {
            private readonly ImportProcess _process;
            private readonly string _path;

            public ThemeImport(ImportProcess process, string path)
            {
                _process = process;
                _path = path;
            }

            /// <summary>Unpacks each theme of the archive (a folder each) into the themes folder, then reads the themes again.</summary>
            public void Import()
            {
                using (var zip = ZipFile.OpenRead(_path))
                {
                    // Entries with an empty name are folder entries and are skipped; the rest are
                    // grouped by their first path segment, so "Blue/a.png" and "Blue/b/c.png" both
                    // belong to theme "Blue".
                    foreach (var theme in zip.Entries.Where(e => e.Name.Length > 0).GroupBy(e => e.FullName.Split('/')[0]))
                    {
                        var target = Path.Combine(CommonPaths.Themes, theme.Key);
                        // A group whose folder would resolve outside the themes folder, such as
                        // one named "..", is skipped.
                        if (!IsInside(CommonPaths.Themes, target))
                        {
                            continue;
                        }
                        if (Directory.Exists(target))
                        {
                            // The apply-to-all answer is discarded, so every clashing theme asks
                            // again.
                            _process.ResolveConflictProvider(RequestHandlerType.Theme, theme.Key, out _, out var skip, out var overwrite, out var abort);
                            if (abort)
                            {
                                // Abort stops the remaining themes; the ones already unpacked stay
                                // and are loaded below.
                                break;
                            }
                            if (skip)
                            {
                                continue;
                            }
                            if (overwrite)
                            {
                                Directory.Delete(target, true);
                            }
                            else
                            {
                                // Neither skip nor replace: the theme goes into a new folder whose
                                // name DuplicateName derives from the folder names already taken.
                                target = Path.Combine(CommonPaths.Themes, Pro.Common.Strings.StringExtensions.DuplicateName(theme.Key, Directory.GetDirectories(CommonPaths.Themes), Path.GetFileName));
                            }
                        }
                        foreach (var entry in theme)
                        {
                            // Strips "Key/" from the entry path to get the file's path inside the
                            // target folder; entries resolving outside it are skipped.
                            var file = Path.Combine(target, entry.FullName.Substring(theme.Key.Length + 1));
                            if (!IsInside(target, file))
                            {
                                continue;
                            }
                            // Subfolders are created first so that ExtractToFile has a directory
                            // to write into.
                            Directory.CreateDirectory(Path.GetDirectoryName(file));
                            entry.ExtractToFile(file);
                        }
                    }
                }
                // Reloads the themes from the themes folder so the new ones are known.
                DataVault.Themes.Load(CommonPaths.Themes);
            }

            private static bool IsInside(string folder, string path)
            {
                // The trailing separator keeps a folder "Themes" from matching a sibling such as
                // "Themes2"; case is ignored.
                var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }

            public override string ToString() => _path;
        }

        public const string TextExtension = ".txt";
        public const string PresentationExtension = ".pro";
        public const string BundleExtension = ".proBundle";

        /// <summary>
        /// Holds the requests as given, the text documents read during the loop, and the request
        /// behind each document, so its completion can be called once its presentation exists.
        /// </summary>
        private readonly List<FileImportRequest> _fileRequests = new List<FileImportRequest>();
        private readonly List<DocumentOptions> _documents = new List<DocumentOptions>();
        private readonly Dictionary<DocumentOptions, FileImportRequest> _textRequests = new Dictionary<DocumentOptions, FileImportRequest>();

        /// <summary>Imports the files: text documents as the import options say, presentations and bundles into the library, the rest as their requests say.</summary>
        public ImportProcess(IEnumerable<string> files, ProCoreInstance proCore)
            : this(files.Select(f => new FileImportRequest(f)).ToArray(), proCore)
        {
        }

        public ImportProcess(FileImportRequest request, ProCoreInstance proCore)
            : this(new[] { request }, proCore)
        {
        }

        public ImportProcess(IEnumerable<FileImportRequest> requests, ProCoreInstance proCore)
            : this(Enumerable.Empty<IImportRequest>())
        {
            ProCore = proCore;
            _fileRequests.AddRange(requests);
            // Document types go through DocumentFileRequest with ImportDocumentFile as their
            // reader, themes through ThemeImport, and anything else imports itself.
            _requests.AddRange(_fileRequests.Select(r => IsDocumentFile(r.Path) ? new DocumentFileRequest(r, ImportDocumentFile) : IsTheme(r.Path) ? new ThemeImport(this, r.Path) : (IImportRequest)r));
            // Runs once every request is done, so the options for all text documents are asked for
            // together.
            _onCompleted = ImportTextDocuments;
        }

        private readonly List<FileImportRequest> _completed = new List<FileImportRequest>();
        private readonly Action<ImportProcess> _completedCallback;

        /// <summary>As the file import, then the callback gets the process once it is done.</summary>
        public ImportProcess(IEnumerable<FileImportRequest> requests, ProCoreInstance proCore, Action<ImportProcess> completed, object owner)
            : this(requests, proCore)
        {
            // Called in ImportAll after ImportComplete has been raised.
            _completedCallback = completed;
        }

        public bool ImportCanceled { get; private set; }

        /// <summary>The file requests that were imported, in order; each with its final name.</summary>
        public IEnumerable<FileImportRequest> CompletedRequests => _completed;

        public void Cancel()
        {
            ImportCanceled = true;
        }

        /// <summary>A .proPlaylist: its presentations go into the library, its playlists where its data says.</summary>
        private void ImportPlaylistFile(FileImportRequest request)
        {
            // Every completed file passes through here; files that are not playlist archives are
            // left as they are.
            if (!PlaylistArchive.IsPlaylistFile(request.Path))
            {
                return;
            }
            var data = request.PlaylistData;
            // The request's own library comes first, then the process's, and only then is the user
            // asked.
            var library = request.TargetLibrary ?? SelectedLibrary ?? ImportPrompt.SelectLibrary();
            foreach (var playlist in PlaylistArchive.Read(request.Path, library))
            {
                // Without playlist data the target is null and the index is -1.
                DataVault.LibraryPlaylistCollection.Import(playlist, data?.Target, data?.Index ?? -1);
            }
        }

        public ProCoreInstance ProCore { get; }

        /// <summary>The library presentations go into; the first library when null.</summary>
        public Library SelectedLibrary { get; set; }

        public IPlaylist<ProPresenterCue> SelectedPlaylist { get; set; }

        /// <summary>The file requests of the import, as they were given.</summary>
        public IEnumerable<FileImportRequest> Requests => _fileRequests;

        private static bool IsDocumentFile(string path)
        {
            var extension = Path.GetExtension(path);
            return new[] { TextExtension, PresentationExtension, BundleExtension }.Concat(FileFilters.PowerPointExtensions).Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase));
        }

        private static bool IsTheme(string path) => FileFilters.HasExtension(path, new[] { FileFilters.ProThemeExtension });

        private void ImportDocumentFile(FileImportRequest request)
        {
            var extension = Path.GetExtension(request.Path);
            if (string.Equals(extension, TextExtension, StringComparison.OrdinalIgnoreCase))
            {
                // A text file held in memory brings its own library and playlist, which are used
                // only when the process has none yet.
                if (request is MemoryImportRequest memory)
                {
                    SelectedLibrary ??= memory.Library;
                    SelectedPlaylist ??= memory.Playlist;
                }
                // The text is only read here; the presentation is built later, with the options
                // chosen in ImportTextDocuments.
                var document = new DocumentOptions(request.Name, File.ReadAllText(request.Path));
                _documents.Add(document);
                _textRequests[document] = request;
            }
            else if (string.Equals(extension, PresentationExtension, StringComparison.OrdinalIgnoreCase))
            {
                AddPresentation(ReadPresentation(File.ReadAllText(request.Path), request.Name), request);
            }
            else if (FileFilters.HasExtension(request.Path, FileFilters.PowerPointExtensions))
            {
                AddPresentation(PowerPoint.PowerPointHelper.Import(request.Path, request.Name), request);
            }
            else
            {
                // A bundle is read as a zip: every file that is not a .pro is extracted flat into
                // Media/Imported, replacing files of the same name, and the first .pro entry
                // becomes the presentation.
                using var zip = ZipFile.OpenRead(request.Path);
                var mediaFolder = Path.Combine(CommonPaths.Base, "Media", "Imported");
                foreach (var entry in zip.Entries.Where(e => e.Name.Length > 0 && !e.Name.EndsWith(PresentationExtension, StringComparison.OrdinalIgnoreCase)))
                {
                    Directory.CreateDirectory(mediaFolder);
                    entry.ExtractToFile(Path.Combine(mediaFolder, entry.Name), true);
                }
                var document = zip.Entries.First(e => e.Name.EndsWith(PresentationExtension, StringComparison.OrdinalIgnoreCase));
                using var reader = new StreamReader(document.Open());
                AddPresentation(ReadPresentation(reader.ReadToEnd(), Path.GetFileNameWithoutExtension(document.Name)), request);
            }
        }

        private static PresentationBase ReadPresentation(string json, string name)
        {
            // The name given here is used only when the JSON has none.
            var presentation = JsonSerializer.Deserialize<CustomPresentation>(json);
            if (string.IsNullOrEmpty(presentation.Name))
            {
                presentation.Name = name;
            }
            return presentation;
        }

        /// <summary>Asks how the text documents become presentations, then imports those not yet imported unless aborted.</summary>
        private void ImportTextDocuments()
        {
            // With no text documents, no options are asked for.
            if (_documents.Count == 0)
            {
                return;
            }
            var imported = new List<DocumentOptions>();
            // Imports one document and records it, so the step below does not import it a second
            // time.
            Action<DocumentOptions> single = d =>
            {
                // A file with a completion (a drop) has its item put in place by it, once its presentation is made.
                var request = _textRequests.GetValueOrDefault(d);
                var completed = request?.CompleteCallback;
                // The request is passed only when it has a completion, which places the item
                // itself; without one, AddPresentation puts it into the selected playlist.
                AddPresentation(d.Presentation, completed == null ? null : request);
                completed?.Invoke(request.Path, request.TargetLibrary.PathOf(request.FinalName));
                imported.Add(d);
            };
            ImportPrompt.HandleOptions(this, _documents.ToArray(), single, out var importRemaining, out var abort);
            if (!abort && importRemaining)
            {
                // Every document not already imported one by one is imported with its current
                // options; an abort, or importRemaining set to false, leaves them out.
                _documents.Except(imported).ToList().ForEach(single);
            }
        }

        /// <summary>Writes the presentation into the selected library and adds it to the selected playlist.</summary>
        private void AddPresentation(PresentationBase presentation, FileImportRequest request = null)
        {
            // Same order as for playlist files: the request's library, then the process's, then
            // asking the user.
            var library = request?.TargetLibrary ?? SelectedLibrary ?? ImportPrompt.SelectLibrary();
            var item = library.Add(presentation);
            if (request != null)
            {
                // Records where the presentation went, for the completion and for
                // GetResultOfRequest; FinalName is the library's name, which may differ from the
                // file's.
                request.TargetLibrary = library;
                request.FinalName = item.Name;
            }
            // A file's item goes into the playlist by its request's completion (the drop puts it where it was dropped).
            if (request == null && SelectedPlaylist is Playlist<ProPresenterCue> playlist)
            {
                playlist.Items.Add(new DocumentCue(item.DocumentAction.Presentation, true, false));
            }
        }

        /// <summary>A document file of the import, read by the process.</summary>
        private sealed class DocumentFileRequest : IImportRequest
        {
            private readonly FileImportRequest _request;
            private readonly Action<FileImportRequest> _import;

            public DocumentFileRequest(FileImportRequest request, Action<FileImportRequest> import)
            {
                _request = request;
                _import = import;
            }

            public FileImportRequest Request => _request;

            /// <summary>Reads the document in before the request's completion is called, with the library's copy once there is one (a text document's once it is made).</summary>
            public void Import()
            {
                // The completion is taken off while the file is copied, so
                // FileImportRequest.Import does not call it before the document has been read; it
                // is put back afterwards.
                var completed = _request.CompleteCallback;
                _request.CompleteCallback = null;
                _request.Import();
                _import(_request);
                _request.CompleteCallback = completed;
                // For text files the completion is called later by ImportTextDocuments, once their
                // presentation exists.
                if (!string.Equals(Path.GetExtension(_request.Path), TextExtension, StringComparison.OrdinalIgnoreCase))
                {
                    // Falls back to the file's own path when nothing was added to a library.
                    completed?.Invoke(_request.Path, _request.TargetLibrary?.PathOf(_request.FinalName) ?? _request.Path);
                }
            }

            public override string ToString() => _request.Path;
        }
    
        /// <summary>As the file import; presentations go into the library chosen up front.</summary>
        public ImportProcess(IEnumerable<FileImportRequest> requests)
            : this(requests, (ProCoreInstance)null)
        {
            // The library is asked for once, up front, and only when some file is a document type.
            SelectedLibrary = _fileRequests.Any(r => IsDocumentFile(r.Path)) ? ImportPrompt.SelectLibrary() : null;
        }
    
        /// <summary>What the import made of a request: for an imported file its result, else null.</summary>
        public object GetResultOfRequest(FileImportRequest request)
        {
            // FinalName is set when a request imports, so null means the request was not imported.
            return request.FinalName == null ? null : new Results.FileImportResult(request.TargetLibrary);
        }
    }
}
