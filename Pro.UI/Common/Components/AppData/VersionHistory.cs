using System;

namespace Pro.Common.Components.AppData
{
    /// <summary>The versions of the program run so far: the last one and the highest one.</summary>
    public class VersionHistory
    {
        public VersionHistory(string last, string highest)
        {
            Version.TryParse(last, out var lastVersion);
            Version.TryParse(highest, out var highestVersion);
            Last = lastVersion;
            Highest = highestVersion;
        }

        public Version Last { get; private set; }

        public Version Highest { get; private set; }

        /// <summary>Records a start of the version.</summary>
        public void Record(Version current)
        {
            Last = current;
            if (Highest == null || current > Highest)
            {
                Highest = current;
            }
        }
    }
}
