/*
 * Publishes the Macros Startup event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class MacrosStartupEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Macros Startup");
        }
    }
}
