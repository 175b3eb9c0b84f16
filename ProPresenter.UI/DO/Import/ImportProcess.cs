using System;
using System.Collections.Generic;
using ProPresenter.DO.Import.Requests;

namespace ProPresenter.DO.Import
{
    /// <summary>Runs import requests one after the other.</summary>
    public class ImportProcess
    {
        private readonly IEnumerable<IImportRequest> _requests;
        private readonly Action _onCompleted;

        public ImportProcess(IEnumerable<IImportRequest> requests, Action onCompleted, object owner)
        {
            _requests = requests;
            _onCompleted = onCompleted;
        }

        public void StartImport()
        {
            foreach (var request in _requests)
            {
                request.Import();
            }
            _onCompleted?.Invoke();
        }
    }
}
