/*
 * Publishes the opening of a shape's overlay editor, with the place it was opened from as text
 * under the "source" property.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    /// <summary>Where the user opened a shape's overlay editor from.</summary>
    public enum OverlayShowSource
    {
        OverlayShowMenu,
        OverlayShowContextMenu
    }

    public static class OverlayShownEvent
    {
        public static void Publish(OverlayShowSource source)
        {
            AnalyticsPublisher.Publish("Editor Overlay Shown", new Dictionary<string, object> { ["source"] = source.ToString() });
        }
    }
}
