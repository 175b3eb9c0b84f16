// Stand-in for Microsoft PowerPoint as installed on this machine (its COM server, found through the
// registry): PowerPoint is not installed here.
namespace Microsoft.Office.Interop.PowerPoint
{
    public static class PowerPointInstallation
    {
        /// <summary>The version of PowerPoint installed; null when none is.</summary>
        public static string InstalledVersion => null;
    }
}
