using Pro.Common.FileSystem;

namespace ProPresenter.DO.Media
{
    /// <summary>An image or a video.</summary>
    public class VisualMedia : MediaBase
    {
        public bool IsVideo => FileFilters.HasExtension(Path, FileFilters.VideoExtensions);

        /// <summary>Whether its thumbnail is made at the media's full size rather than scaled down.</summary>
        public bool ThumbnailFullSize { get; set; }

        public void SetThumbnailToFullSize()
        {
            ThumbnailFullSize = true;
        }
    }
}
