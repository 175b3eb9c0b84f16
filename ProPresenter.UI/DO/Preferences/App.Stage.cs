namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private string _stageMessage = string.Empty;

        /// <summary>The text of the stage message; saved when changed.</summary>
        public string StageMessage
        {
            get => _stageMessage;
            set
            {
                // While Load reads the file, Settings is not yet set: nothing to save then.
                if (SetValue(ref _stageMessage, value ?? string.Empty, nameof(StageMessage)) && ReferenceEquals(this, Settings))
                {
                    UpdateSettingsFile();
                }
            }
        }
    }
}
