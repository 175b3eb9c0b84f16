/*
 * Publishes the Clear Group Create event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class ClearGroupCreateEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Clear Group Create");
        }
    }
}
