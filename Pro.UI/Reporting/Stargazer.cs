/*
 * Sends usage events and crash reports through ReportingService, each gated by its own switch.
 * Crash report files are written locally whatever those switches say. The report folder, the log
 * to attach and the app name come from a provider set through SetAppInfoProvider. Until one is
 * set, the temp folder, no log and "App" are used.
 */
using System;
using System.IO;
using System.Linq;
using Pro.CrashRecovery;
using Stubs.Services;

namespace Pro.Reporting
{
    public delegate void AppInfoProvider(out string reportRootPath, out string logFileName, out string appName);

    /// <summary>
    /// Analytics and crash reports: writes crash reports and hands events and reports to the reporting service when enabled.
    /// </summary>
    public static class Stargazer
    {
        private static AppInfoProvider _appInfoProvider;

        public static bool EnableAnalytics { get; set; }

        public static bool EnableCrashReporting { get; set; }

        public static void SetAppInfoProvider(AppInfoProvider provider)
        {
            _appInfoProvider = provider;
        }

        public static void TrackEvent(string name, params (string Key, string Value)[] properties)
        {
            if (!EnableAnalytics)
            {
                return;
            }
            GetAppInfo(out _, out _, out var appName);
            ReportingService.SendEvent(appName, name, properties.Select(p => $"{p.Key}={p.Value}"));
        }

        /// <summary>Writes the exception and the end of the log into a new report file; returns its path.</summary>
        public static string WriteCrashReport(Exception exception)
        {
            GetAppInfo(out var root, out var logFile, out var appName);
            Directory.CreateDirectory(root);
            var report = Path.Combine(root, $"{appName}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.crash.txt");
            // Read through ReadShared so the file opens even while another handle has it open for
            // writing; a null or missing log leaves the log section empty.
            var log = logFile != null && File.Exists(logFile) ? ReadShared(logFile) : string.Empty;
            File.WriteAllText(report, $"{appName} crash {DateTime.Now:u}\n\n{exception}\n\n--- log ---\n{log}");
            return report;
        }

        public static void ReportCrash(Crash crash)
        {
            // Nothing is sent unless crash reporting is on and the crash carries a report file; a
            // null crash is ignored.
            if (EnableCrashReporting && crash?.ReportFile != null)
            {
                ReportingService.UploadCrashReport(crash.ReportFile);
            }
        }

        /// <summary>
        /// Defaults are assigned first. A provider must assign all three out parameters, so once
        /// one is set it replaces every default, even with null.
        /// </summary>
        private static void GetAppInfo(out string reportRootPath, out string logFileName, out string appName)
        {
            reportRootPath = Path.GetTempPath();
            logFileName = null;
            appName = "App";
            _appInfoProvider?.Invoke(out reportRootPath, out logFileName, out appName);
        }

        private static string ReadShared(string path)
        {
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
