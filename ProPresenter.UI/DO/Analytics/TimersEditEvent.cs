/*
 * Publishes Timers Edit to analytics, naming the edited field by its enum name.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public static class TimersEditEvent
    {
        public static void Publish(EditField field)
        {
            AnalyticsPublisher.Publish("Timers Edit", new Dictionary<string, object> { ["field"] = field.ToString() });
        }
    }
}
