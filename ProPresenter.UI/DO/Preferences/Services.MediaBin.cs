namespace ProPresenter.DO.Preferences
{
    public partial class Services
    {
        private string _mediaStoreFolder;

        /// <summary>The folder the media store (its stand-in) serves from; resources/MediaStore when unset.</summary>
        public string MediaStoreFolder
        {
            get => _mediaStoreFolder ?? System.IO.Path.Combine(System.AppContext.BaseDirectory, "resources", "MediaStore");
            set => SetValue(ref _mediaStoreFolder, value, nameof(MediaStoreFolder));
        }
    }
}
