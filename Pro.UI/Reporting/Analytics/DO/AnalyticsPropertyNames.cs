namespace Pro.Reporting.Analytics.DO
{
    /// <summary>The property names of usage events.</summary>
    public static class AnalyticsPropertyNames
    {
        public const string Version = "version";

        public const string File = "file";

        public const string Seconds = "seconds";
    }
}
