using System.Collections.Generic;
using Pro.Common.Collections;

namespace ProPresenter.DO.Timer
{
    /// <summary>The timers of the timers document.</summary>
    public class TimerCollection : ImmutableObservableCollection<TimerData>
    {
        public TimerCollection(IEnumerable<TimerData> timers = null) : base(timers)
        {
        }

        public void Add(TimerData timer)
        {
            Items.Add(timer);
        }

        public bool Remove(TimerData timer) => Items.Remove(timer);
    }
}
