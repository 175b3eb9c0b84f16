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
        private readonly List<FileImportRequest> _requests;

        public ImportProcess(IEnumerable<FileImportRequest> requests)
        {
            _requests = requests.ToList();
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
                    Log.Warning("Could not import {0}: {1}", request.Path, ex.Message);
                }
            }
        }
    }
}
