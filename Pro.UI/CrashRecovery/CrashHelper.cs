/*
 * Logs a crash, then opens its report file with the system's default program for that kind of
 * file.
 */
using System;
using System.IO;
using Pro.Common.Logging;
using Pro.Common.Utility;

namespace Pro.CrashRecovery
{
    public static class CrashHelper
    {
        /// <summary>Opens the crash report with the system's text viewer, without WPF.</summary>
        public static void ShowCrashReport(string appName, string reportFile)
        {
            Log.Error("{0} crashed; report: {1}", appName, reportFile);
            // A missing report is still logged above, but nothing is opened.
            if (reportFile == null || !File.Exists(reportFile))
            {
                return;
            }
            // Opening fails when no program handles the file. The failure is logged as a warning
            // and does not propagate to the caller.
            try
            {
                ProcessHelper.StartProcess(reportFile);
            }
            catch (Exception ex)
            {
                Log.Warning("Could not open the crash report: {0}", ex.Message);
            }
        }
    }
}
