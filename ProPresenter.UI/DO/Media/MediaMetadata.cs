using System;

namespace ProPresenter.DO.Media
{
    /// <summary>What the program has read about a media file, with the file's state when it did.</summary>
    public class MediaMetadata
    {
        public long FileSize { get; set; }

        public DateTime LastWriteTimeUtc { get; set; }

        public TimeSpan Duration { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
