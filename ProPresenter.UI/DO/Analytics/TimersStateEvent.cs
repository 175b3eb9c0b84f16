/*
 * Publishes Timers State to analytics with the action state as its enum name, e.g. Start.
 */
using System.Collections.Generic;
using Pro.DO.Actions;

namespace ProPresenter.DO.Analytics
{
    public static class TimersStateEvent
    {
        public static void Publish(ActionEventState state)
        {
            AnalyticsPublisher.Publish("Timers State", new Dictionary<string, object> { ["state"] = state.ToString() });
        }
    }
}
