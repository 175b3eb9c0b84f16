using System;
using System.IO;
using System.Text.Json;
using Pro.Common.Logging;

namespace ProPresenter.DO.DataSerialization
{
    /// <summary>Reads and writes a document as a JSON file.</summary>
    public static class DocumentSerializer
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { WriteIndented = true };

        /// <summary>The document in the file; null when there is none or it can't be read.</summary>
        public static T Read<T>(string path) where T : class
        {
            try
            {
                return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), Options) : null;
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", path, ex.Message);
                return null;
            }
        }

        public static void Write<T>(string path, T document)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(document, Options));
        }
    }
}
