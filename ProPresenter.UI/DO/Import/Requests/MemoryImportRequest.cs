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
    }
}
