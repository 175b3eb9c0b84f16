/*
 * Marks a running capture with a JSON copy of its stream's settings, which exists from
 * SaveLastCaptureInfo until RemoveLastCaptureInfo. A file found at construction means a capture
 * was cut off, and CanStart stays false until that is settled. CheckResumeCapture settles it by
 * loading the saved settings into the stream and raising StartCapture; RemoveLastCaptureInfo
 * settles it by deleting the file. The stream is read through the delegate on each call.
 */
using System;
using System.IO;
using System.Text.Json;

namespace ProPresenter.DO.Capture
{
    /// <summary>Keeps the running capture's settings in &lt;CommonPaths.Base&gt;/Capture/LastCapture.json while it runs.</summary>
    public class CrashRecovery : ICrashRecovery
    {
        private readonly Func<Stream> _stream;
        private bool _resumePending;

        public CrashRecovery(Func<Stream> stream)
        {
            _stream = stream;
            // Read only once, at construction, so a file written later by SaveLastCaptureInfo
            // doesn't block starting.
            _resumePending = !CaptureStopped;
        }

        public event Action StartCapture;

        public static string FilePath => Path.Combine(CommonPaths.Base, "Capture", "LastCapture.json");

        public bool CaptureStopped => !File.Exists(FilePath);

        public bool CanStart => !_resumePending;

        public string LastCapture => CaptureStopped ? null : File.ReadAllText(FilePath);

        /// <summary>
        /// Parses only the DestinationType property of the saved JSON; GetProperty throws when the
        /// file lacks it.
        /// </summary>
        public DestinationType LastCaptureDestinationType => LastCapture is string json
            ? JsonDocument.Parse(json).RootElement.GetProperty(nameof(Stream.DestinationType)).Deserialize<DestinationType>()
            : DestinationType.None;

        public void SaveLastCaptureInfo()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, _stream().Serialize());
        }

        public void RemoveLastCaptureInfo()
        {
            _resumePending = false;
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }

        public void CheckResumeCapture()
        {
            var lastCapture = LastCapture;
            // Cleared before the null check, so starting is allowed afterwards even when no
            // capture was saved. The file itself is left in place.
            _resumePending = false;
            if (lastCapture == null)
            {
                return;
            }
            // The saved settings are applied to the stream before StartCapture is raised, so the
            // handler starts with them.
            _stream().Deserialize(lastCapture);
            StartCapture?.Invoke();
        }
    }
}
