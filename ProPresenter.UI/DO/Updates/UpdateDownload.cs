using System.Diagnostics;
using System.IO;
using Pro.Common.Logging;

namespace ProPresenter.DO.Updates
{
    /// <summary>A downloaded update: its installer, run after the program has quit.</summary>
    public partial class UpdateDownload
    {
        public UpdateDownload(string installerPath)
        {
            InstallerPath = installerPath;
        }

        public string InstallerPath { get; }

        /// <summary>Starts the installer; false when it isn't there.</summary>
        public bool RunUpdateInstaller()
        {
            if (!File.Exists(InstallerPath))
            {
                Log.Warning("Update installer missing: {0}", InstallerPath);
                return false;
            }
            Process.Start(new ProcessStartInfo(InstallerPath) { UseShellExecute = true });
            return true;
        }
    }
}
