/*
 * Welcome settings toggles: HoW integrations, crash reporting and analytics.
 */
namespace ProPresenter.UI.ViewModels.Welcome
{
    public interface ISettingsVM
    {
        bool IncludeHoWIntegrations { get; set; }

        bool EnableCrashReporting { get; set; }

        bool EnableAnalytics { get; set; }
    }
}
