/*
 * Publishes a clear group icon change, with the icon kind as text under Icon and the tint as a
 * bool under Tinted.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class ClearGroupGroupChangeIconEvent
    {
        public static void Publish(ChangeIconType iconType, bool isTinted)
        {
            AnalyticsPublisher.Publish("Clear Group Change Icon", new Dictionary<string, object> { ["Icon"] = iconType.ToString(), ["Tinted"] = isTinted });
        }
    }
}
