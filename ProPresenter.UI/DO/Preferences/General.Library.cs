namespace ProPresenter.DO.Preferences
{
    public partial class General
    {
        private bool _showHoW;

        /// <summary>Whether the playlist menus offer Planning Center (PCO) playlists.</summary>
        public bool ShowHoW
        {
            get => _showHoW;
            set => SetValue(ref _showHoW, value, nameof(ShowHoW));
        }
    }
}
