/*
 * Two trial events that go through AnalyticsRecorder, so they are also logged. The completion
 * event passes its flag as "True" or "False".
 */
namespace ProPresenter.DO.Analytics
{
    public static class InAppTrialShownEvent
    {
        public static void Publish() => AnalyticsRecorder.Publish("In App Trial Shown");
    }

    public static class InAppTrialCompleteEvent
    {
        public static void Publish(bool successful) => AnalyticsRecorder.Publish("In App Trial Complete", successful.ToString());
    }
}
