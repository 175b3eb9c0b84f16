using System;
using Pro.DO.Storage;

namespace ProPresenter.DO.Import.Requests
{
    /// <summary>A file to import: copied into the target folder when there is one, then handed on by (old path, new path).</summary>
    public class FileImportRequest : IImportRequest
    {
        private readonly Action<string, string> _imported;

        public FileImportRequest(string path, Action<string, string> imported)
        {
            Path = path;
            _imported = imported;
        }

        public string Path { get; }

        public string TargetFolder { get; set; }

        public void Import()
        {
            var inFolder = TargetFolder == null || string.Equals(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)), System.IO.Path.GetFullPath(TargetFolder), StringComparison.OrdinalIgnoreCase);
            var newPath = inFolder ? Path : FileStorage.CopyInto(Path, TargetFolder);
            _imported?.Invoke(Path, newPath);
        }

        public override string ToString() => Path;

        public FileImportRequest(string path)
            : this(path, (Action<string, string>)null)
        {
        }
    }
}
