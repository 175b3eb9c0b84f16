using System;
using System.IO;

namespace Pro.Common.Logging
{
    public static class LogFileManager
    {
        /// <summary>The path of today's log file in the folder.</summary>
        public static string GetLogFileName(string folder, string baseName)
        {
            return Path.Combine(folder, $"{baseName}_{DateTime.Now:yyyy-MM-dd}.txt");
        }
    }
}
