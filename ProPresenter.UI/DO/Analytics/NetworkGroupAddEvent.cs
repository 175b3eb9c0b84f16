/*
 * Publishes the Network Group Add event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class NetworkGroupAddEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Network Group Add");
        }
    }
}
