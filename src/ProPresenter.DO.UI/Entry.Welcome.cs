using System;
using Pro.Common.Components.AppData;
using Pro.Common.Versioning;
using Pro.UI.Utility;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels.WhatsNew;

namespace ProPresenter
{
    public static partial class Entry
    {
        /// <summary>
        /// Once the main window is up: the welcome on the first start, What's New on the first of a new version.
        /// Called once, when the main window has first rendered its content (from Run).
        /// </summary>
        internal static void ShowWelcome(IWelcomeVM welcome, WhatsNewVM whatsNew)
        {
            // Read before What's New is checked, so both the welcome and What's New can come up on
            // the same start.
            if (Preferences.App.Settings.IsFirstLaunch)
            {
                welcome.ShowWelcomeDialogCommand.Invoke();
            }
            CheckWhatsNew(whatsNew, VersionInfo.AppVersion);
        }

        /// <summary>
        /// Records this start's version, then offers What's New with the last, this and the highest version
        /// run before (so it shows once per new version, and not on the first start, which gets the welcome).
        /// </summary>
        internal static void CheckWhatsNew(WhatsNewVM whatsNew, Version current)
        {
            var settings = Preferences.App.Settings;
            // Both values are read from the saved settings before this start is recorded.
            var history = new VersionHistory(settings.LastVersion, settings.HighestVersion);
            var last = history.Last;
            // With no highest version saved yet, the last version serves as the highest.
            var highest = history.Highest ?? last;
            // Last and highest are taken before Record, which moves them to this start's version;
            // What's New is compared against the values from before this start.
            history.Record(current);
            settings.LastVersion = history.Last.ToString();
            settings.HighestVersion = history.Highest.ToString();
            // Saved before What's New is offered, so it is not offered again for the same version.
            settings.UpdateSettingsFile();
            whatsNew.CheckVersion(last, current, highest);
        }
    }
}
