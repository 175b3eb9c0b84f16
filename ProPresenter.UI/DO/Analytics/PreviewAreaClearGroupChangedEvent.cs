/*
 * Publishes a change in the clear groups of the preview area, with the new number under "count".
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class PreviewAreaClearGroupChangedEvent
    {
        public static void Publish(int count)
        {
            AnalyticsPublisher.Publish("Preview Area Clear Groups Changed", new Dictionary<string, object> { ["count"] = count });
        }
    }
}
