namespace Pro.Registration.InteropData
{
    /// <summary>The update server's answer to a check for updates.</summary>
    public class UpgradeResponse
    {
        public Release[] Upgrades { get; set; }

        public string ReleaseNotes { get; set; }

        /// <summary>Whether the running build is not a production release.</summary>
        public bool IsNonProductionActive { get; set; }

        /// <summary>The channel of the running build.</summary>
        public ReleaseChannel ActiveChannel { get; set; }
    }
}
