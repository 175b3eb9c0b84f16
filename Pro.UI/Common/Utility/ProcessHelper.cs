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
    }
}
