/*
 * Props events that go through AnalyticsRecorder, which logs each one and passes a single detail
 * string. It also holds the MainViewSource enum that the main view events use.
 */
namespace ProPresenter.DO.Analytics
{
    public enum PropsState
    {
        Triggered,
        Cleared
    }

    /// <summary>
    /// Each main view event publishes the name of one of these values, so renaming a value changes
    /// the published text.
    /// </summary>
    public enum MainViewSource
    {
        PrimaryMenu,
        StageLayout,
        StagePresenter,
        AudienceEditContext,
        AudienceViewButton
,
        Preferences,
        Reporting,
        NavigationBar,
        NotepadView,
        Timeline,
        PropsLayout,
        ThemePane
    }

    public static class PropsCreateEvent
    {
        public static void Publish() => AnalyticsRecorder.Publish("Props Create");
    }

    public static class PropsDeleteEvent
    {
        public static void Publish() => AnalyticsRecorder.Publish("Props Delete");
    }

    public static class PropsTransitionEvent
    {
        public static void Publish() => AnalyticsRecorder.Publish("Props Transition");
    }

    public static class PropsStateEvent
    {
        /// <summary>
        /// The detail is "Triggered" or "Cleared".
        /// </summary>
        public static void Publish(PropsState state) => AnalyticsRecorder.Publish("Props State", state.ToString());
    }

    public static class MainViewPropsEditorEvent
    {
        public static void Publish(MainViewSource source) => AnalyticsRecorder.Publish("Main View Props Editor", source.ToString());
    }
}
