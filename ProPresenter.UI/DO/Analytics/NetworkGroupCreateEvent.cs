/*
 * Publishes the Network Group Create event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class NetworkGroupCreateEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Network Group Create");
        }
    }
}
