namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private string _lastVersion = string.Empty;
        private string _highestVersion = string.Empty;

        /// <summary>The version of the last start; empty before the first.</summary>
        public string LastVersion
        {
            get => _lastVersion;
            set => SetValue(ref _lastVersion, value ?? string.Empty, nameof(LastVersion));
        }

        /// <summary>The highest version that has run here (its What's New has been offered).</summary>
        public string HighestVersion
        {
            get => _highestVersion;
            set => SetValue(ref _highestVersion, value ?? string.Empty, nameof(HighestVersion));
        }
    }
}
