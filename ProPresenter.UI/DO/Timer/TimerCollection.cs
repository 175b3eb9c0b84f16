/*
 * Holds the timers in order, edited through the base's Items list. A new countdown is built from
 * its name, start time and overrun flag and wrapped in new timer data with a fresh ID. Changing a
 * timer's type copies the name, overrun flag, start and end times and format onto a fresh source.
 */
using System.Collections.Generic;
using Pro.Common.Collections;
using Pro.Common.Time;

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

        public void Insert(int index, TimerData timer) => Items.Insert(index, timer);

        public TimerData AddNewCountdownTimer(string name, TimeSlice startTime, bool isOverRunAllowed)
        {
            var timer = new TimerData(new Countdown { Name = name, StartTime = startTime, IsOverRunAllowed = isOverRunAllowed });
            Add(timer);
            return timer;
        }

        public void RemoveTimer(TimerData timer)
        {
            Remove(timer);
        }

        /// <summary>Gives the timer a new source of the type, with its name and times, and resets it; an unknown type is refused.</summary>
        public void ChangeTimerType(TimerData timer, TimerType type)
        {
            // An unknown type throws here, before the timer is touched.
            var source = TimerSource.FromType(type);
            source.Name = timer.Source.Name;
            source.IsOverRunAllowed = timer.Source.IsOverRunAllowed;
            source.StartTime = timer.Source.StartTime;
            source.EndTime = timer.Source.EndTime;
            source.Format = timer.Source.Format;
            // Reset runs before the swap, so the active timer stops its ticks and returns to Ready
            // while the old source is still in place.
            timer.Active.Reset();
            timer.Source = source;
        }
    }
}
