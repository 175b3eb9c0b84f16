namespace ProPresenter.DO.Preferences
{
    public partial class Services
    {
        private string _songSelectFolder;
        private string _multiTracksFolder;

        /// <summary>The folder the SongSelect stand-in serves from; resources/SongSelect when unset.</summary>
        public string SongSelectFolder
        {
            get => _songSelectFolder ?? System.IO.Path.Combine(System.AppContext.BaseDirectory, "resources", "SongSelect");
            set => SetValue(ref _songSelectFolder, value, nameof(SongSelectFolder));
        }

        /// <summary>The folder the MultiTracks stand-in serves from; resources/MultiTracks when unset.</summary>
        public string MultiTracksFolder
        {
            get => _multiTracksFolder ?? System.IO.Path.Combine(System.AppContext.BaseDirectory, "resources", "MultiTracks");
            set => SetValue(ref _multiTracksFolder, value, nameof(MultiTracksFolder));
        }
    }
}
