using Microsoft.Office.Interop.PowerPoint;

namespace ProPresenter.DO.PowerPoint
{
    public static class PowerPointHelper
    {
        /// <summary>Whether PowerPoint is installed, so that PowerPoint files can be imported without the viewer.</summary>
        public static bool IsPowerPointInstalled() => !string.IsNullOrEmpty(PowerPointInstallation.InstalledVersion);
    }
}
