namespace ProPresenter.DO.Media
{
    /// <summary>An image or a video.</summary>
    public class VisualMedia : MediaBase, ITransportMedia
    {
        public MediaTransport Transport { get; set; } = new MediaTransport();

        /// <summary>Reads the file again (its thumbnail and metadata).</summary>
        public void UpdateSource(FileReference file, bool reload)
        {
            if (reload || SourceFile?.FullPath != file?.FullPath)
            {
                UpdateSource(file?.FullPath);
            }
        }
    }
}
