using System;

namespace Pro.CrashRecovery
{
    /// <summary>An unhandled exception and the report written for it.</summary>
    public class Crash
    {
        public Crash(Exception exception, string reportFile)
        {
            Exception = exception;
            ReportFile = reportFile;
        }

        public Exception Exception { get; }

        public string ReportFile { get; }
    }
}
