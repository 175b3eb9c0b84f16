using Pro.ssAPI;

namespace ProPresenter.DO.Media
{
    /// <summary>How media plays.</summary>
    public class MediaTransport
    {
        public PlaybackBehaviorType PlaybackBehaviorType { get; set; }
    }
}
