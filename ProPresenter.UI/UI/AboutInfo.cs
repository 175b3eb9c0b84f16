/*
 * Supplies the About window's bound text from localized strings, reading them on each access; the
 * version string is filled with the full display version.
 */
using Pro.Common.Versioning;
using Pro.Localization;

namespace ProPresenter.UI
{
    /// <summary>What the About window shows.</summary>
    public class AboutInfo
    {
        public string Title => LocalizedStrings.Get("ABOUT_WINDOW_title");

        public string Version => LocalizedStrings.Get("ABOUT_WINDOW_VERSION_text", VersionInfo.FullDisplayAppVersion);
    }
}
