namespace ProPresenter.DO.Media
{
    /// <summary>Media that plays over time.</summary>
    public interface ITransportMedia
    {
        MediaTransport Transport { get; }
    }
}
