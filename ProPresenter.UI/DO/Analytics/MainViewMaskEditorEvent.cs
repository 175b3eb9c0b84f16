/*
 * Publishes a usage event for opening the main view's mask editor, carrying its source as text.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class MainViewMaskEditorEvent
    {
        public static void Publish(MainViewSource source)
        {
            AnalyticsPublisher.Publish("Main View Mask Editor", new Dictionary<string, object> { ["source"] = source.ToString() });
        }
    }
}
