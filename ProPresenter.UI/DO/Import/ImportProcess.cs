using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Logging;
using ProPresenter.DO.Import.Requests;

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
                    request.Import();
                }
                catch (Exception ex)
                {
                    Log.Warning("Could not import {0}: {1}", request, ex.Message);
                }
            }
            _onCompleted?.Invoke();
            ImportComplete?.Invoke(this);
        }

        public delegate void ResolveConflictHandler(RequestHandlerType handlerType, string name, out bool applyToAll, out bool skip, out bool overwrite, out bool abort);

        /// <summary>Imports one file: a theme goes into the themes folder, asking the provider when its name is taken.</summary>
        public ImportProcess(FileImportRequest request)
            : this(new IImportRequest[] { request })
        {
            if (string.Equals(System.IO.Path.GetExtension(request.Path), ".proTheme", StringComparison.OrdinalIgnoreCase))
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

            public void Import()
            {
                var target = System.IO.Path.Combine(CommonPaths.Themes, System.IO.Path.GetFileName(_path));
                var overwrite = false;
                if (System.IO.File.Exists(target))
                {
                    _process.ResolveConflictProvider(RequestHandlerType.Theme, System.IO.Path.GetFileNameWithoutExtension(_path), out _, out var skip, out overwrite, out var abort);
                    if (skip || abort)
                    {
                        return;
                    }
                }
                if (overwrite)
                {
                    System.IO.File.Copy(_path, target, true);
                }
                else
                {
                    Pro.DO.Storage.FileStorage.CopyInto(_path, CommonPaths.Themes);
                }
            }

            public override string ToString() => _path;
        }
    }
}
