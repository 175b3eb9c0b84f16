using System;
using System.IO;
using System.Reflection;

namespace Pro.Common.Versioning
{
    /// <summary>The version of the running program, from its entry assembly.</summary>
    public static class VersionInfo
    {
        private static Assembly App => Assembly.GetEntryAssembly() ?? typeof(VersionInfo).Assembly;

        public static Version AppVersion => App.GetName().Version;

        public static string FullDisplayAppVersion => $"{AppVersion.Major}.{AppVersion.Minor}.{AppVersion.Build} ({AppVersion})";

        /// <summary>When the program's files were installed; null when unknown.</summary>
        public static DateTime? InstallDate => string.IsNullOrEmpty(App.Location) ? (DateTime?)null : File.GetCreationTime(App.Location);
    }
}
