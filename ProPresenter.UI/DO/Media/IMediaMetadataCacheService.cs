namespace ProPresenter.DO.Media
{
    /// <summary>Keeps the metadata of media files so that they needn't be read again while unchanged.</summary>
    public interface IMediaMetadataCacheService
    {
        bool TryGet(string path, out MediaMetadata metadata);

        void Set(string path, MediaMetadata metadata);
    }
}
