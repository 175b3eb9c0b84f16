using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Pro.Common.Logging;

namespace ProPresenter.DO.Timer
{
    /// <summary>The timers document, kept in a JSON file.</summary>
    public class TimerDocument
    {
        public TimerDocument(string path)
        {
            FilePath = path;
            var timers = new List<TimerData>();
            try
            {
                if (File.Exists(path))
                {
                    timers = JsonSerializer.Deserialize<List<TimerData>>(File.ReadAllText(path)) ?? timers;
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", path, ex.Message);
            }
            Timers = new TimerCollection(timers);
            Timers.CollectionChanged += (s, e) => Save();
        }

        public string FilePath { get; }

        public TimerCollection Timers { get; }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Timers, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
