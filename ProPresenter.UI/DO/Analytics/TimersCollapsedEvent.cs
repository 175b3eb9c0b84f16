/*
 * Builds the Timers Collapsed analytics event, sending the collapse state as its enum name.
 */
using System.Collections.Generic;

namespace ProPresenter.DO.Analytics
{
    public class TimersCollapsedEvent : AnalyticsEvent
    {
        public TimersCollapsedEvent(CollapseState state)
            : base("Timers Collapsed", new Dictionary<string, object> { ["state"] = state.ToString() })
        {
        }
    }
}
