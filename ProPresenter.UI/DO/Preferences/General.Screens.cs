namespace ProPresenter.DO.Preferences
{
    public partial class General
    {
        private bool _showOutputAtLaunch;
        private bool _audienceScreensEnabled;
        private bool _stageScreensEnabled;

        /// <summary>Show the audience and stage screens at every start.</summary>
        public bool ShowOutputAtLaunch
        {
            get => _showOutputAtLaunch;
            set => Save(ref _showOutputAtLaunch, value, nameof(ShowOutputAtLaunch));
        }

        /// <summary>Whether the audience screens were on when last turned on or off (they come back on at start).</summary>
        public bool AudienceScreensEnabled
        {
            get => _audienceScreensEnabled;
            set => Save(ref _audienceScreensEnabled, value, nameof(AudienceScreensEnabled));
        }

        /// <summary>Whether the stage screens were on when last turned on or off (they come back on at start).</summary>
        public bool StageScreensEnabled
        {
            get => _stageScreensEnabled;
            set => Save(ref _stageScreensEnabled, value, nameof(StageScreensEnabled));
        }

        private void Save(ref bool field, bool value, string propertyName)
        {
            // While Load reads the file, Settings is not yet set: nothing to save then.
            if (SetValue(ref field, value, propertyName) && ReferenceEquals(this, Settings))
            {
                UpdateSettingsFile();
            }
        }
    }
}
