/*
 * Publishes the Macros Trigger event with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class MacrosTriggerEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Macros Trigger");
        }
    }
}
