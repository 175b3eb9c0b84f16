/*
 * Passes display and device preferences to the core and to settings. ClockSourceService is created
 * on its first read, over the same ProCore. IsContiguousActive stores its value in General
 * settings and raises its own change notification. The other three methods set core properties
 * directly.
 */
using ProPresenter.DO.Preferences;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        private ClockSourceService _clockSourceService;

        public IClockSourceService ClockSourceService => _clockSourceService ??= new ClockSourceService(ProCore);

        /// <summary>Whether a playlist's items show one after another in the presentation view (saved in General).</summary>
        public bool IsContiguousActive
        {
            get => General.Settings.ContiguousPlaylist;
            set
            {
                General.Settings.ContiguousPlaylist = value;
                OnPropertyChanged(nameof(IsContiguousActive));
            }
        }

        public void ShowOnScreenStats(bool show) => ProCore.ShowStats = show;

        public void DisableBlackmagicGroups(bool disable) => ProCore.BlackmagicGroupsDisabled = disable;

        public void UpdateNDIFinderSettings(bool showLocalSources, string groups, string extraIPs) => ProCore.NDIFinderSettings = (showLocalSources, groups, extraIPs);
    }
}
