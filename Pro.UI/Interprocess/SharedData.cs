using System;
using System.IO;
using System.Text.Json;

namespace Pro.Interprocess
{
    /// <summary>
    /// Data that the instances of the program hand each other, kept in a file in the temp folder.
    /// </summary>
    public class SharedData<T> : IDisposable where T : class, new()
    {
        private readonly string _path;

        public SharedData(string name = "ProPresenter")
        {
            _path = Path.Combine(Path.GetTempPath(), $"{name}.{typeof(T).Name}.json");
        }

        public void Write(T data)
        {
            File.WriteAllText(_path, JsonSerializer.Serialize(data));
        }

        /// <summary>Reads the data left by another instance and removes it; null when there is none.</summary>
        public T Take()
        {
            if (!File.Exists(_path))
            {
                return null;
            }
            var data = JsonSerializer.Deserialize<T>(File.ReadAllText(_path));
            File.Delete(_path);
            return data;
        }

        public void Dispose()
        {
            File.Delete(_path);
        }
    }
}
