/*
 * Publishes a placeholder being linked, with its type and source sent as enum names.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public enum PlaceholderLinkType
    {
        Document,
        /// <summary>
        /// Presentation has the same value as Document, so the published text cannot tell the two
        /// apart.
        /// </summary>
        Presentation = Document,
        Media
    }

    public enum PlaceholderLinkSource
    {
        None,
        DragAndDrop,
        /// <summary>
        /// DragDrop has the same value as DragAndDrop, and QuickSearch the same as Quick, so only
        /// one name per pair appears in events.
        /// </summary>
        DragDrop = DragAndDrop,
        Import,
        NewPresentation,
        ContextMenu,
        EditorContextMenu,
        Quick,
        QuickSearch = Quick
    }

    public static class PlaceholderLinkEvent
    {
        public static void Publish(PlaceholderLinkType type, PlaceholderLinkSource source)
        {
            AnalyticsPublisher.Publish("Placeholder Link", new Dictionary<string, object> { ["type"] = type.ToString(), ["source"] = source.ToString() });
        }
    }
}
