using System;

namespace Pro.Registration.InteropData
{
    /// <summary>A release of the program, as the update server lists it.</summary>
    public class Release
    {
        public string Version { get; set; }

        public long BuildNumber { get; set; }

        public ReleaseChannel Channel { get; set; }

        public DateTime Date { get; set; }

        public string ReleaseNotes { get; set; }

        /// <summary>Where the update server serves the installer from.</summary>
        public string DownloadUrl { get; set; }

        /// <summary>Whether the licence covers the release (set by the client; every release while unregistered).</summary>
        public bool IsAvailable { get; set; }
    }
}
