// Stand-in for CefSharp, the embedded Chromium browser: it keeps the settings it is initialized with and
// whether it runs, and serves no pages.
using System.IO;

namespace CefSharp
{
    public enum LogSeverity
    {
        Default,
        Verbose,
        Info,
        Warning,
        Error,
        Fatal,
        Disable
    }

    public class CefSettingsBase
    {
        public bool WindowlessRenderingEnabled { get; set; }

        public string RootCachePath { get; set; }

        public string CachePath { get; set; }

        public string LogFile { get; set; }

        public LogSeverity LogSeverity { get; set; }
    }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static CefSettingsBase Settings { get; private set; }

        /// <summary>Takes the settings and creates the cache folder; false when already initialized.</summary>
        public static bool Initialize(CefSettingsBase settings)
        {
            if (IsInitialized)
            {
                return false;
            }
            Directory.CreateDirectory(settings.CachePath ?? settings.RootCachePath ?? Path.GetTempPath());
            Settings = settings;
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }
    }
}
