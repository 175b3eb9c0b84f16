/*
 * Quick search events that go through AnalyticsRecorder.
 */
namespace ProPresenter.DO.Analytics
{
    public enum QuickSearchStyle
    {
        Action,
        Drag
    }

    public static class QuickSearchExecutedEvent
    {
        public static void Publish(QuickSearchType type) => AnalyticsRecorder.Publish("Quick Search Executed", type.ToString());
    }

    public static class QuickSearchImportEvent
    {
        /// <summary>
        /// The detail is the count, the type and the style separated by spaces, for example "2
        /// &lt;type&gt; Drag".
        /// </summary>
        public static void Publish(int count, QuickSearchType type, QuickSearchStyle style) => AnalyticsRecorder.Publish("Quick Search Import", $"{count} {type} {style}");
    }
}
