using System;
using System.IO;
using System.Text.Json;
using Pro.Common.Components;
using Pro.Common.Logging;

namespace ProPresenter.DO.Preferences
{
    /// <summary>
    /// A group of preferences kept in its own file, &lt;CommonPaths.Preferences&gt;/&lt;name&gt;.json.
    /// </summary>
    public abstract class SettingsFile<T> : NotifyPropertyChangedBase where T : SettingsFile<T>, new()
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { WriteIndented = true };

        public static string FilePath => Path.Combine(CommonPaths.Preferences, typeof(T).Name + ".json");

        /// <summary>Reads the settings from their file; defaults where there is none or it can't be read.</summary>
        public static T Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    return JsonSerializer.Deserialize<T>(File.ReadAllText(FilePath), Options) ?? new T();
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Could not read {0}: {1}", FilePath, ex.Message);
            }
            return new T();
        }

        /// <summary>Writes the settings to their file.</summary>
        public void UpdateSettingsFile()
        {
            // Written beside the file and moved over it, so that a reader never sees it half written.
            Directory.CreateDirectory(CommonPaths.Preferences);
            var temp = FilePath + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize((T)this, Options));
            File.Move(temp, FilePath, true);
        }
    }
}
