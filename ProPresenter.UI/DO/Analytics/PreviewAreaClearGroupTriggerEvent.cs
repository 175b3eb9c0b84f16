/*
 * Publishes a clear group triggered from the preview area, with an empty property set.
 */
namespace ProPresenter.DO.Analytics
{
    public static class PreviewAreaClearGroupTriggerEvent
    {
        public static void Publish()
        {
            AnalyticsPublisher.Publish("Preview Area Clear Group Trigger");
        }
    }
}
