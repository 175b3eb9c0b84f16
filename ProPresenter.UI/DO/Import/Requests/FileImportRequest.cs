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
            FinalName = System.IO.Path.GetFileNameWithoutExtension(newPath);
            _imported?.Invoke(Path, newPath);
            CompleteCallback?.Invoke(Path, newPath);
        }

        public override string ToString() => Path;

        public FileImportRequest(string path)
            : this(path, (Action<string, string>)null)
        {
        }

        /// <summary>Where the data came from.</summary>
        public ImportSource Source { get; protected set; } = ImportSource.File;

        /// <summary>The name the imported document gets.</summary>
        public virtual string Name => System.IO.Path.GetFileNameWithoutExtension(Path);

        /// <summary>A playlist file, to be added to the library's playlists as the data says.</summary>
        public FileImportRequest(string path, PlaylistImportData playlistData)
            : this(path, (Action<string, string>)null)
        {
            PlaylistData = playlistData;
        }

        /// <summary>Called with (old path, new path) once the file is in.</summary>
        public Action<string, string> CompleteCallback { get; set; }

        /// <summary>The imported item's name (without extension); null until imported.</summary>
        public string FinalName { get; internal set; }

        /// <summary>The library a presentation went (or goes) into; the process's library when null.</summary>
        public Librarian.Library TargetLibrary { get; set; }

        public PlaylistImportData PlaylistData { get; }

        public string FileExtension => System.IO.Path.GetExtension(Path);
    }
}
