/*
 * Maps a path's extension to a media kind and builds the matching media object; CreateMedia wraps
 * CreateEmptyMedia, which wraps GetMediaType.
 */
using Pro.Common.FileSystem;

namespace ProPresenter.DO.Media
{
    public static class MediaHelper
    {
        /// <summary>
        /// Checked image, video, then audio, so an extension in several lists takes the first
        /// match; no match gives Unknown.
        /// </summary>
        public static MediaType GetMediaType(string path)
        {
            if (FileFilters.HasExtension(path, FileFilters.ImageExtensions))
            {
                return MediaType.Image;
            }
            if (FileFilters.HasExtension(path, FileFilters.VideoExtensions))
            {
                return MediaType.Video;
            }
            return FileFilters.HasExtension(path, FileFilters.AudioExtensions) ? MediaType.Audio : MediaType.Unknown;
        }

        /// <summary>A media object of the file's kind, not yet pointed at the file.</summary>
        public static MediaBase CreateEmptyMedia(string path)
        {
            var type = GetMediaType(path);
            // Video gives VideoMedia, which sets its own kind; image and unknown both give plain
            // VisualMedia carrying that kind.
            return type == MediaType.Audio ? new AudioMedia() : type == MediaType.Video ? new VideoMedia() : (MediaBase)new VisualMedia { MediaType = type };
        }

        /// <summary>A media object pointed at the file.</summary>
        public static MediaBase CreateMedia(string path)
        {
            var media = CreateEmptyMedia(path);
            media.SourceFile = new FileReference { FullPath = path };
            return media;
        }
    }
}
