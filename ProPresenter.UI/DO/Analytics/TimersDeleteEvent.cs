/*
 * Publishes a Timers Delete analytics event with no properties.
 */
namespace ProPresenter.DO.Analytics
{
    public static class TimersDeleteEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Timers Delete");
        }
    }
}
