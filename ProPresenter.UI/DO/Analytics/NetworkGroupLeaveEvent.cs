/*
 * Publishes the Network Group Leave event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class NetworkGroupLeaveEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Network Group Leave");
        }
    }
}
