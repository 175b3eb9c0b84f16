using Pro.Common.FileSystem;

namespace ProPresenter.DO.Media
{
    public static class MediaHelper
    {
        /// <summary>A media object of the kind the file's extension names, not yet pointed at the file.</summary>
        public static MediaBase CreateEmptyMedia(string path)
        {
            return FileFilters.HasExtension(path, FileFilters.AudioExtensions) ? new AudioMedia() : new VisualMedia();
        }
    }
}
