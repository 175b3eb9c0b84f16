namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private bool _notifyUpdates = true;

        /// <summary>Whether to tell the user about updates found by the automatic checks.</summary>
        public bool NotifyUpdates
        {
            get => _notifyUpdates;
            set => SetValue(ref _notifyUpdates, value, nameof(NotifyUpdates));
        }
    }
}
