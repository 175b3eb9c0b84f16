// Stand-in for the analytics and crash-report upload servers: events and crash reports go to files
// in a local folder instead.
using System;
using System.Collections.Generic;
using System.IO;

namespace Stubs.Services
{
    public static class ReportingService
    {
        public static string Folder { get; set; } = Path.Combine(Path.GetTempPath(), "ProPresenter Reporting");

        public static void SendEvent(string appName, string name, IEnumerable<string> properties)
        {
            Directory.CreateDirectory(Folder);
            File.AppendAllText(Path.Combine(Folder, "analytics.log"), $"{DateTime.UtcNow:o} {appName} {name} {string.Join(" ", properties)}{Environment.NewLine}");
        }

        public static void UploadCrashReport(string reportFile)
        {
            var uploads = Path.Combine(Folder, "crash-reports");
            Directory.CreateDirectory(uploads);
            File.Copy(reportFile, Path.Combine(uploads, Path.GetFileName(reportFile)), true);
        }
    }
}
