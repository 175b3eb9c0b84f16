/*
 * Publishes the Macros Delete event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class MacrosDeleteEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Macros Delete");
        }
    }
}
