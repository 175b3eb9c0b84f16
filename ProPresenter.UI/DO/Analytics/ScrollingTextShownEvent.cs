/*
 * Reports to analytics whether scrolling text is shown, as the boolean Shown property.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class ScrollingTextShownEvent
    {
        public static void Publish(bool shown)
        {
            AnalyticsPublisher.Publish("Scrolling Text Shown", new Dictionary<string, object> { ["Shown"] = shown });
        }
    }
}
