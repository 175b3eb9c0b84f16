/*
 * Publishes the Clear Group Delete event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class ClearGroupDeleteEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Clear Group Delete");
        }
    }
}
