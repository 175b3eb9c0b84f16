/*
 * Publishes a Timers Create analytics event with no properties.
 */
namespace ProPresenter.DO.Analytics
{
    public static class TimersCreateEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Timers Create");
        }
    }
}
