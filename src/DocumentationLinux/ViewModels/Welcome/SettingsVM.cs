/*
 * Exposes three preferences from the shared Settings object as view-model properties that read and
 * write straight through to it. The constructor links each Settings property name to its
 * view-model name and forwards Settings.PropertyChanged to RaiseLinkedValues. A change made
 * elsewhere then raises notification on the matching property here.
 */
using ProPresenter.UI.ViewModels.Welcome;
using static ProPresenter.DO.Preferences.General;
using Pro.Common.Components;

namespace ProPresenter.ViewModels.Welcome
{
    public class SettingsVM : LinkedNotifyPropertyChangedBase, ISettingsVM
    {
        public bool IncludeHoWIntegrations
        {
            get { return Settings.ShowHoW; }
            set { Settings.ShowHoW = value; }
        }

        public bool EnableCrashReporting
        {
            get { return Settings.EnableCrashReporting; }
            set { Settings.EnableCrashReporting = value; }
        }

        public bool EnableAnalytics
        {
            get { return Settings.EnableAnalytics; }
            set { Settings.EnableAnalytics = value; }
        }

        public SettingsVM()
        {
            // Needed because the view-model name differs from the setting's name, ShowHoW.
            LinkProperties(nameof(Settings.ShowHoW), nameof(IncludeHoWIntegrations));
            LinkProperties(nameof(Settings.EnableCrashReporting), nameof(EnableCrashReporting));
            LinkProperties(nameof(Settings.EnableAnalytics), nameof(EnableAnalytics));
            Settings.PropertyChanged += base.RaiseLinkedValues;
        }
    }
}
