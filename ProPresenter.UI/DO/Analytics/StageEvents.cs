/*
 * Four static publishers send stage actions to AnalyticsRecorder by event name. Only the
 * message-state event adds a value, the enum name Show or Hide; the other three send the name
 * alone.
 */
namespace ProPresenter.DO.Analytics
{
    public enum StageMessageStatus
    {
        Show,
        Hide
    }

    public static class StageMessageStateEvent
    {
        public static void Publish(StageMessageStatus status) => AnalyticsRecorder.Publish("Stage Message State", status.ToString());
    }

    public static class StageChangeLayoutEvent
    {
        public static void Publish() => AnalyticsRecorder.Publish("Stage Change Layout");
    }

    public static class StageConfigureScreensEvent
    {
        public static void Publish() => AnalyticsRecorder.Publish("Stage Configure Screens");
    }

    public static class StageEditLayoutsEvent
    {
        public static void Publish() => AnalyticsRecorder.Publish("Stage Edit Layouts");
    }
}
