using System;
using Pro.Common.FileSystem;

namespace ProPresenter.DO.Media
{
    /// <summary>An image or a video.</summary>
    public class VisualMedia : MediaBase, ITransportMedia, IDrawMedia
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

        /// <summary>Points the media at the file and has the media engine read its size and length.</summary>
        public void LoadMetadata(string path)
        {
            var info = ProPresenterCore.ProCore.Interop.ProCoreInstance.GetMediaInfo(path);
            Metadata = new MediaMetadata { FileSize = info.Size, Duration = System.TimeSpan.FromSeconds(info.Duration), Width = info.Width, Height = info.Height, FPS = info.Fps };
            UpdateSource(path);
        }

        public VisualMedia()
        {
        }

        public VisualMedia(Pro.DO.Storage.RelativePath path)
        {
            UpdateSource(path.Path);
        }

        public bool SupportsCustomScale => true;

        /// <summary>The time in seconds its thumbnail shows.</summary>
        public double ThumbnailTime { get; private set; }

        /// <summary>Raised when its thumbnail is to be made again.</summary>
        public event Action<VisualMedia> ThumbnailChanged;

        public void RefreshThumbnail()
        {
            ThumbnailChanged?.Invoke(this);
        }

        /// <summary>Makes the thumbnail from the frame the video's thumbnail position names.</summary>
        public void SetThumbnailToCurrentFrame()
        {
            ThumbnailTime = (this as IVideoMedia)?.Video.ThumbnailPosition ?? 0;
            RefreshThumbnail();
        }
    }
}
