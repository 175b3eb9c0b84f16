namespace ProPresenter.DO.Preferences
{
    public partial class Display
    {
        private string _selectedClockSource;

        /// <summary>The chosen render clock source, serialized; null for automatic.</summary>
        public string SelectedClockSource { get => _selectedClockSource; set => SetValue(ref _selectedClockSource, value, nameof(SelectedClockSource)); }
    }
}
