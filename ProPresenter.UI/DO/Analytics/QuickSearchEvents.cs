namespace ProPresenter.DO.Analytics
{
    public enum QuickSearchStyle
    {
        Action,
        Drag
    }

    public enum PlaceholderLinkType
    {
        Presentation
    }

    /// <summary>Where a placeholder was linked from.</summary>
    public enum PlaceholderLinkSource
    {
        None,
        Quick,
        QuickSearch = Quick,
        DragAndDrop,
        DragDrop = DragAndDrop
    }

    public static class QuickSearchExecutedEvent
    {
        public static void Publish(QuickSearchType type) => AnalyticsRecorder.Publish("Quick Search Executed", type.ToString());
    }

    public static class QuickSearchImportEvent
    {
        public static void Publish(int count, QuickSearchType type, QuickSearchStyle style) => AnalyticsRecorder.Publish("Quick Search Import", $"{count} {type} {style}");
    }

    public static class PlaceholderLinkEvent
    {
        public static void Publish(PlaceholderLinkType type, PlaceholderLinkSource source) => AnalyticsRecorder.Publish("Placeholder Link", $"{type} {source}");
    }
}
