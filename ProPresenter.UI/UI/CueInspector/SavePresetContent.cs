namespace ProPresenter.UI.CueInspector
{
    /// <summary>
    /// The content of the save-preset dialog: the name typed. A plain class (the dialog shows it through a
    /// template), so that the effects inspector builds without WPF; PresetNameProperty names its one field.
    /// </summary>
    public class SavePresetContent : Pro.Common.Components.NotifyPropertyChangedBase
    {
        public const string PresetNameProperty = nameof(PresetName);

        private string _presetName;

        public string PresetName
        {
            get => _presetName;
            set => SetValue(nameof(PresetName), ref _presetName, value);
        }

        /// <summary>Sets the named field, as a bound view would.</summary>
        public void SetCurrentValue(string property, object value)
        {
            if (property == PresetNameProperty)
            {
                PresetName = (string)value;
            }
        }

        public override string ToString() => PresetName;
    }
}
