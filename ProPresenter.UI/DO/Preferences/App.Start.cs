/*
 * Holds start-up flags: whether this is the first launch and whether advanced on-screen stats are
 * shown; both setters record the value without writing the file.
 */
namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private bool _isFirstLaunch = true;
        private bool _showAdvancedOnScreenStats;

        /// <summary>True until the first start has run through.</summary>
        public bool IsFirstLaunch
        {
            get => _isFirstLaunch;
            set => SetValue(ref _isFirstLaunch, value, nameof(IsFirstLaunch));
        }

        public bool ShowAdvancedOnScreenStats
        {
            get => _showAdvancedOnScreenStats;
            set => SetValue(ref _showAdvancedOnScreenStats, value, nameof(ShowAdvancedOnScreenStats));
        }
    }
}
