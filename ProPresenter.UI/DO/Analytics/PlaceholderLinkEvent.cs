namespace ProPresenter.DO.Analytics
{
    public enum PlaceholderLinkType
    {
        Document,
        Media
    }

    public enum PlaceholderLinkSource
    {
        DragDrop,
        ContextMenu,
        EditorContextMenu,
        QuickSearch
    }

    public static class PlaceholderLinkEvent
    {
        public static void Publish(PlaceholderLinkType type, PlaceholderLinkSource source)
        {
            AnalyticsPublisher.Publish("Placeholder Link", new System.Collections.Generic.Dictionary<string, object> { ["Type"] = type.ToString(), ["Source"] = source.ToString() });
        }
    }
}
