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
        }
    }
}
