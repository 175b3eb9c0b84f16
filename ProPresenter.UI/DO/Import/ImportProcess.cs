using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.FileSystem;
using Pro.Common.Logging;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Import.Requests;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Playlists;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO.Import
{
    /// <summary>Imports a batch of files, one after another; a file that fails is logged and skipped.</summary>
    public class ImportProcess
    {
        private readonly List<IImportRequest> _requests;
        private readonly Action _onCompleted;

        public ImportProcess(IEnumerable<IImportRequest> requests, Action onCompleted = null, object owner = null)
        {
            _requests = requests.ToList();
            _onCompleted = onCompleted;
        }

        public void StartImport()
        {
            foreach (var request in _requests)
            {
                try
                {
                    var file = request as FileImportRequest;
                    if (file != null)
                    {
                        Prepare(file);
                    }
                    request.Import();
                    if (file != null)
                    {
                        Finish(file);
                        _completed.Add(file);
                    }
                }
                catch (Exception ex)
                {
                    Log.Warning("Could not import {0}: {1}", request, ex.Message);
                }
            }
            _onCompleted?.Invoke();
            _completedCallback?.Invoke(this);
            ImportPrompt.ImportCompleted(this);
        }

        private readonly List<FileImportRequest> _completed = new List<FileImportRequest>();
        private readonly Action<ImportProcess> _completedCallback;

        /// <summary>Imports presentations into a library, media where they are, and playlist files into the playlists.</summary>
        public ImportProcess(IEnumerable<FileImportRequest> requests, ProCoreInstance proCore, Action<ImportProcess> completed = null, object owner = null)
            : this(requests, (Action)null, owner)
        {
            ProCore = proCore;
            _completedCallback = completed;
        }

        public ProCoreInstance ProCore { get; }

        /// <summary>The library presentations go into; the first library when null.</summary>
        public Library SelectedLibrary { get; set; }

        public IPlaylist<ProPresenterCue> SelectedPlaylist { get; set; }

        public bool ImportCanceled { get; private set; }

        public IEnumerable<FileImportRequest> CompletedRequests => _completed;

        public void Cancel()
        {
            ImportCanceled = true;
        }

        private void Prepare(FileImportRequest request)
        {
            if (request.Path.IsProPresentationFile())
            {
                request.TargetLibrary ??= SelectedLibrary ?? DataVault.LibraryCollection.First();
                request.TargetFolder = (string)request.TargetLibrary.Location;
            }
        }

        private void Finish(FileImportRequest request)
        {
            if (request.Path.IsProPresentationFile())
            {
                request.TargetLibrary.AddFile(request.TargetLibrary.PathOf(request.FinalName));
            }
            else if (PlaylistArchive.IsPlaylistFile(request.Path))
            {
                var data = request.PlaylistData;
                var library = request.TargetLibrary ?? SelectedLibrary ?? DataVault.LibraryCollection.First();
                foreach (var playlist in PlaylistArchive.Read(request.Path, library))
                {
                    DataVault.LibraryPlaylistCollection.Import(playlist, data?.Target, data?.Index ?? -1);
                }
            }
        }
    }
}
