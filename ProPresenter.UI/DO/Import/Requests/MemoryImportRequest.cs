using System.IO;

namespace ProPresenter.DO.Import.Requests
{
    /// <summary>Data held in memory (pasted or dragged), imported as a file of the given name.</summary>
    public class MemoryImportRequest : FileImportRequest
    {
        public MemoryImportRequest(string name, byte[] data)
            : base(WriteTemporary(name, data))
        {
        }

        private static string WriteTemporary(string name, byte[] data)
        {
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var path = System.IO.Path.Combine(folder, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        private readonly string _name;

        /// <summary>Text held in memory (the clipboard's), imported as a text document of the given name into the given library and playlist (the process's when null).</summary>
        public MemoryImportRequest(string name, string text, string extension, Librarian.Library library, Playlists.IPlaylist<Cues.ProPresenterCue> playlist, ImportSource source)
            : base(WriteTemporary(Pro.Common.FileSystem.FileHelper.SanitizeFilename(name, "_") + (extension ?? ImportProcess.TextExtension), System.Text.Encoding.UTF8.GetBytes(text)))
        {
            _name = name;
            Library = library;
            Playlist = playlist;
            Source = source;
        }

        public override string Name => _name ?? base.Name;

        public Librarian.Library Library { get; }

        public Playlists.IPlaylist<Cues.ProPresenterCue> Playlist { get; }
    }
}
