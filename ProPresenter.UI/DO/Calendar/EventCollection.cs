using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ProPresenter.DO.Calendar
{
    /// <summary>
    /// A calendar event (Main) and its occurrences: Main itself first, then a copy on each recurrence day up to
    /// the end date (or the calendar's horizon), without the days removed one by one.
    /// </summary>
    public class EventCollection : IEnumerable<Event>
    {
        private readonly Func<DateTime> _horizon;
        private readonly Dictionary<DateTime, Event> _copies = new Dictionary<DateTime, Event>();
        private List<Event> _occurrences;

        public EventCollection(Event main, IEnumerable<DateTime> excludedDates, Func<DateTime> horizon)
        {
            Main = main;
            ExcludedDates = new List<DateTime>(excludedDates ?? Enumerable.Empty<DateTime>());
            _horizon = horizon;
        }

        public Event Main { get; }

        /// <summary>The days whose occurrence was removed.</summary>
        public List<DateTime> ExcludedDates { get; }

        public Event GetPrevious(Event occurrence)
        {
            var occurrences = Occurrences;
            int index = occurrences.IndexOf(occurrence);
            return index > 0 ? occurrences[index - 1] : null;
        }

        /// <summary>Removes the occurrence on that day, keeping the others.</summary>
        public void Exclude(DateTime day)
        {
            ExcludedDates.Add(day.Date);
            Refresh();
        }

        /// <summary>Follows a change of Main: the copies take its values and the days are counted again.</summary>
        public void Refresh()
        {
            foreach (var copy in _copies.Values)
            {
                copy.CopyFrom(Main);
            }
            _occurrences = null;
        }

        public IEnumerator<Event> GetEnumerator() => Occurrences.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private List<Event> Occurrences => _occurrences ??= CountOccurrences();

        private List<Event> CountOccurrences()
        {
            var occurrences = new List<Event>();
            if (!ExcludedDates.Contains(Main.StartDate.Date))
            {
                occurrences.Add(Main);
            }
            if (Main.RecurrenceDays == EventDay.NONE)
            {
                return occurrences;
            }
            var last = (Main.EndDate ?? _horizon()).Date;
            for (var day = Main.StartDate.Date.AddDays(1); day <= last; day = day.AddDays(1))
            {
                if (Main.RecurrenceDays.HasFlag(ToEventDay(day.DayOfWeek)) && !ExcludedDates.Contains(day))
                {
                    if (!_copies.TryGetValue(day, out var copy))
                    {
                        _copies[day] = copy = new Event(Main, day);
                    }
                    occurrences.Add(copy);
                }
            }
            return occurrences;
        }

        public static EventDay ToEventDay(DayOfWeek day) => (EventDay)(1 << (int)day);
    }
}
