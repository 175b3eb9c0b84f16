using Pro.Common.FileSystem;

namespace ProPresenter.DO.Media
{
    /// <summary>An image or a video.</summary>
    public class VisualMedia : MediaBase, ITransportMedia
    {
        public MediaTransport Transport { get; set; } = new MediaTransport();

        public bool IsVideo => FileFilters.HasExtension(Path, FileFilters.VideoExtensions);

        /// <summary>Whether its thumbnail is made at the media's full size rather than scaled down.</summary>
        public bool ThumbnailFullSize { get; set; }

        public void SetThumbnailToFullSize()
        {
            ThumbnailFullSize = true;
        }

        /// <summary>Reads the file again (its thumbnail and metadata).</summary>
        public void UpdateSource(FileReference file, bool reload)
        {
            if (reload || SourceFile?.FullPath != file?.FullPath)
            {
                UpdateSource(file?.FullPath);
            }
        }

        public DrawingProperties Drawing { get; set; } = new DrawingProperties();

        public MediaMetadata Metadata { get; set; } = new MediaMetadata();

        /// <summary>Points the media at the file and has the media engine read its size and length.</summary>
        public void LoadMetadata(string path)
        {
            UpdateSource(path);
            var info = ProPresenterCore.ProCore.Interop.ProCoreInstance.GetMediaInfo(path);
            Metadata = new MediaMetadata { FileSize = info.Size, Duration = System.TimeSpan.FromSeconds(info.Duration), Width = info.Width, Height = info.Height };
        }

        public VisualMedia()
        {
        }

        public VisualMedia(Pro.DO.Storage.RelativePath path)
        {
            UpdateSource(path.Path);
        }
    }
}
