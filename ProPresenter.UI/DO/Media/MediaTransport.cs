namespace ProPresenter.DO.Media
{
    /// <summary>How media plays.</summary>
    public class MediaTransport : TransportProperties
    {
    }
}
