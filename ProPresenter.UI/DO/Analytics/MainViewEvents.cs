/*
 * Main view and startup events that go through AnalyticsRecorder. It logs each event and passes a
 * single detail string instead of a property dictionary. Main view events pass the source name as
 * that detail, and startup events flatten their values into it.
 */
namespace ProPresenter.DO.Analytics
{
    public static class MainViewShownEvent
    {
        public static void Publish(MainViewSource source) => AnalyticsRecorder.Publish("Main View Shown", source.ToString());
    }

    public static class MainViewPresentationEditorEvent
    {
        public static void Publish(MainViewSource source) => AnalyticsRecorder.Publish("Main View Presentation Editor", source.ToString());
    }

    public static class MainViewReflowEditorEvent
    {
        public static void Publish(MainViewSource source) => AnalyticsRecorder.Publish("Main View Reflow Editor", source.ToString());
    }

    public static class MainViewStageEditorEvent
    {
        public static void Publish(MainViewSource source) => AnalyticsRecorder.Publish("Main View Stage Editor", source.ToString());
    }

    public static class MainViewThemeEditorEvent
    {
        public static void Publish(MainViewSource source) => AnalyticsRecorder.Publish("Main View Theme Editor", source.ToString());
    }

    public static class StartupSongSelectEvent
    {
        /// <summary>
        /// The detail is "True" or "False".
        /// </summary>
        public static void Publish(bool authorized) => AnalyticsRecorder.Publish("Startup SongSelect", authorized.ToString());
    }

    public static class StartupMultiTracksEvent
    {
        /// <summary>
        /// The detail is the two statuses joined by a slash, in the order chart first, then slide.
        /// </summary>
        public static void Publish(string chartProStatus, string slideProStatus) => AnalyticsRecorder.Publish("Startup MultiTracks", chartProStatus + "/" + slideProStatus);
    }

    public static class StartupNetworkLinkEvent
    {
        /// <summary>
        /// For example, enabled with a group of 3 gives "True/3".
        /// </summary>
        public static void Publish(bool enabled, uint groupSize) => AnalyticsRecorder.Publish("Startup Network Link", enabled + "/" + groupSize);
    }
}
