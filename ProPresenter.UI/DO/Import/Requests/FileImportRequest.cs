using System;

namespace ProPresenter.DO.Import.Requests
{
    /// <summary>Brings one file in where it is; the callback gets its old and new path.</summary>
    public class FileImportRequest : IImportRequest
    {
        private readonly string _file;
        private readonly Action<string, string> _onImported;

        public FileImportRequest(string file, Action<string, string> onImported)
        {
            _file = file;
            _onImported = onImported;
        }

        public void Import() => _onImported?.Invoke(_file, _file);
    }
}
