/*
 * Publishes a clear group visibility change, with the visibility as text under the Visibility
 * property.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class ClearGroupGroupChangeVisibilityEvent
    {
        public static void Publish(ChangeVisibilityType visibility)
        {
            AnalyticsPublisher.Publish("Clear Group Change Visibility", new Dictionary<string, object> { ["Visibility"] = visibility.ToString() });
        }
    }
}
