using Pro.Reporting;
using ProPresenter.DO;

namespace ProPresenter
{
    public static partial class Entry
    {
        /// <summary>The reporting follows the analytics and crash-report settings as they change (welcome wizard, General tab).</summary>
        internal static void FollowReportingSettings()
        {
            var settings = Preferences.General.Settings;
            settings.PropertyChanged += (s, e) =>
            {
                Stargazer.EnableAnalytics = settings.EnableAnalytics;
                Stargazer.EnableCrashReporting = settings.EnableCrashReporting;
            };
        }
    }
}
