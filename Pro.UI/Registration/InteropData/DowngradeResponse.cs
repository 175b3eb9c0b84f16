namespace Pro.Registration.InteropData
{
    /// <summary>The update server's answer to a downgrade: the newest earlier release the licence covers.</summary>
    public class DowngradeResponse
    {
        public Release Downgrade { get; set; }

        public string ReleaseNotes { get; set; }
    }
}
