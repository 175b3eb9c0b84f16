using System.Diagnostics;

namespace Pro.Common.Utility
{
    public static class ProcessHelper
    {
        /// <summary>Opens a file, folder or web address with the program the system has for it.</summary>
        public static Process StartProcess(string fileName, string arguments = null)
        {
            return Process.Start(new ProcessStartInfo(fileName, arguments ?? string.Empty) { UseShellExecute = true });
        }

        /// <summary>Shows the file selected in the system's file browser.</summary>
        public static Process ShowFileInExplorer(string path)
        {
            return StartProcess("explorer.exe", $"/select,\"{path}\"");
        }
    }
}
