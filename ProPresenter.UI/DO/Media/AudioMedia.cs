namespace ProPresenter.DO.Media
{
    public class AudioMedia : MediaBase, ITransportMedia
    {
        public AudioMedia()
        {
            MediaType = MediaType.Audio;
        }

        public MediaTransport Transport { get; set; } = new MediaTransport();
    }
}
