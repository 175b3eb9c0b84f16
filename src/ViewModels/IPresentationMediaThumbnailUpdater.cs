namespace ProPresenter.ViewModels
{
    public interface IPresentationMediaThumbnailUpdater
    {
        /// <summary>Reads again the media of the presentation that use the asset file.</summary>
        void UpdateThumbnail(string mediaFile);
    }
}
