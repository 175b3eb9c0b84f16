/*
 * Publishes the Macros Create event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class MacrosCreateEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Macros Create");
        }
    }
}
