/*
 * Publishes the Network Group Join event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class NetworkGroupJoinEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Network Group Join");
        }
    }
}
