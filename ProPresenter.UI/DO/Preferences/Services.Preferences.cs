/*
 * Keeps the Services tab's plan switches and the name of the target library, each with a default
 * and set through SetValue.
 */
namespace ProPresenter.DO.Preferences
{
    /// <summary>The Services tab: plan options and the library that plan songs go to.</summary>
    public partial class Services
    {
        /// <summary>
        /// Plan update, download and song matching start on; upload, historical plans and
        /// arrangements from sequences start off.
        /// </summary>
        private bool _autoPlanUpdate = true;
        private bool _autoUpload;
        private bool _autoDownload = true;
        private bool _matchSongs = true;
        private bool _showHistoricalPlans;
        private bool _arrangementFromSequences;
        /// <summary>
        /// Empty, not null, until a library is chosen, so it can be compared or tested for length
        /// without a null check.
        /// </summary>
        private string _targetLibrary = string.Empty;

        public bool AutoPlanUpdate { get => _autoPlanUpdate; set => SetValue(ref _autoPlanUpdate, value, nameof(AutoPlanUpdate)); }
        public bool AutoUpload { get => _autoUpload; set => SetValue(ref _autoUpload, value, nameof(AutoUpload)); }
        public bool AutoDownload { get => _autoDownload; set => SetValue(ref _autoDownload, value, nameof(AutoDownload)); }
        public bool MatchSongs { get => _matchSongs; set => SetValue(ref _matchSongs, value, nameof(MatchSongs)); }
        public bool ShowHistoricalPlans { get => _showHistoricalPlans; set => SetValue(ref _showHistoricalPlans, value, nameof(ShowHistoricalPlans)); }
        public bool ArrangementFromSequences { get => _arrangementFromSequences; set => SetValue(ref _arrangementFromSequences, value, nameof(ArrangementFromSequences)); }
        public string TargetLibrary { get => _targetLibrary; set => SetValue(ref _targetLibrary, value, nameof(TargetLibrary)); }
    }
}
