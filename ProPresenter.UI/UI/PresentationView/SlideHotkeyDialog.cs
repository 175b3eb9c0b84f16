namespace ProPresenter.UI.PresentationView
{
    /// <summary>The content of the slide hotkey dialog: the key typed (empty to remove it).</summary>
    public class SlideHotkeyDialog : Pro.Common.Components.NotifyPropertyChangedBase
    {
        private string _key = string.Empty;

        public string Key
        {
            get => _key;
            set => SetValue(nameof(Key), ref _key, (value ?? string.Empty).Trim().ToUpperInvariant());
        }

        public override string ToString() => Key;
    }
}
