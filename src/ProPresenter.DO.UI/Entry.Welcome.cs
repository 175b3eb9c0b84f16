using System;
using Pro.Common.Versioning;
using Pro.UI.Utility;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels.WhatsNew;

namespace ProPresenter
{
    public static partial class Entry
    {
        /// <summary>Once the main window is up: the welcome on the first start, What's New on the first of a new version.</summary>
        internal static void ShowWelcome(IWelcomeVM welcome, WhatsNewVM whatsNew)
        {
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
            Version.TryParse(settings.LastVersion, out var last);
            Version.TryParse(settings.HighestVersion, out var highest);
            settings.LastVersion = current.ToString();
            if (highest == null || current > highest)
            {
                settings.HighestVersion = current.ToString();
            }
            settings.UpdateSettingsFile();
            whatsNew.CheckVersion(last, current, highest ?? last);
        }
    }
}
