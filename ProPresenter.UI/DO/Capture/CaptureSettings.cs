/*
 * Holds the capture streams as an observable collection with one default stream. That stream is
 * loaded from a JSON file in the preferences folder when the file exists, and written back each
 * time it raises Changed. A read or parse failure is logged as a warning and not rethrown.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace ProPresenter.DO.Capture
{
    /// <summary>The capture streams, kept in &lt;CommonPaths.Preferences&gt;/CaptureSettings.json; saved on each change.</summary>
    public class CaptureSettings : ObservableCollection<Stream>
    {
        public CaptureSettings()
        {
            var stream = new Stream();
            if (File.Exists(FilePath))
            {
                try
                {
                    stream.Deserialize(File.ReadAllText(FilePath));
                }
                catch (Exception ex)
                {
                    Pro.Common.Logging.Log.Warning("Could not read {0}: {1}", FilePath, ex.Message);
                }
            }
            Add(stream);
            // Subscribing after Deserialize keeps the load from writing the file straight back.
            stream.Changed += Save;
        }

        public static string FilePath => Path.Combine(CommonPaths.Preferences, "CaptureSettings.json");

        /// <summary>
        /// Null only when the collection is empty.
        /// </summary>
        public Stream DefaultStream => Count > 0 ? this[0] : null;

        public void Save()
        {
            // Creating the folder first lets the write succeed on a first run, when the folder
            // doesn't exist yet.
            Directory.CreateDirectory(CommonPaths.Preferences);
            File.WriteAllText(FilePath, DefaultStream.Serialize());
        }
    }
}
