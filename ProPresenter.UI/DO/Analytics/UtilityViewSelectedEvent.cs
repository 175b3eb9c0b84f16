/*
 * Publishes Utility View Selected to analytics, naming the chosen view by its enum name.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class UtilityViewSelectedEvent
    {
        public static void Publish(UtilityViewType viewType)
        {
            AnalyticsPublisher.Publish("Utility View Selected", new Dictionary<string, object> { ["view"] = viewType.ToString() });
        }
    }
}
