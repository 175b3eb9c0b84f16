namespace ProPresenter.DO.Preferences
{
    public partial class General
    {
        private bool _showHoW = true;

        /// <summary>Whether the House of Worship integrations (Planning Center, SongSelect, ...) show.</summary>
        public bool ShowHoW
        {
            get => _showHoW;
            set => SetValue(ref _showHoW, value, nameof(ShowHoW));
        }
    }
}
