/*
 * Publishes the Network Group Remove event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class NetworkGroupRemoveEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Network Group Remove");
        }
    }
}
