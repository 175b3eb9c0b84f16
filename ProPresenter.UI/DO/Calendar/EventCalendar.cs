/*
 * Keeps calendar events as groups, each holding a main event, its generated occurrences and its
 * excluded dates; it saves them to a JSON file after every change and runs a one-second timer that
 * fires due occurrences. A repeating event is edited either by excluding one date and adding a
 * separate event, or by splitting the series: the old group ends the day before the chosen
 * occurrence, or is removed if it starts that day or later, and a new group starts there.
 */
using Pro.Common.Components;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Playlists;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;

namespace ProPresenter.DO.Calendar
{
    /// <summary>
    /// The calendar: its events, saved to a JSON file, and a clock that fires each event (TriggerEvent) when it
    /// comes due while scheduling is on (IsActive).
    /// </summary>
    public class EventCalendar : NotifyPropertyChangedBase, IEnumerable<EventCollection>, INotifyCollectionChanged
    {
        /// <summary>How many days ahead the occurrences of an endless repeating event are counted.</summary>
        public const int HorizonDays = 365;

        /// <summary>
        /// Held in insertion order; enumeration and previous/next navigation use Ordered instead.
        /// </summary>
        private readonly List<EventCollection> _groups = new List<EventCollection>();
        private readonly string _file;
        private readonly TimeProvider _clock;
        private readonly SynchronizationContext _context;
        private readonly ITimer _timer;
        /// <summary>
        /// Time of the previous check; occurrences after it and up to now fire on the next tick.
        /// </summary>
        private DateTime _lastCheck;
        private bool _isActive;

        /// <summary>Raised with the occurrence that fires.</summary>
        public event Action<Event> TriggerEvent;

        /// <summary>Raised when an event (with its occurrences) is added or removed.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <param name="file">The JSON file the calendar loads from and saves to; null keeps it in memory.</param>
        /// <param name="clock">The clock and timer that drive the calendar; the system's when null.</param>
        public EventCalendar(string file = null, TimeProvider clock = null)
        {
            _file = file;
            _clock = clock ?? TimeProvider.System;
            Load();
            // Starting the window at construction means occurrences before this moment are not
            // fired on startup.
            _lastCheck = Now;
            // Captured before the timer starts so ticks can be posted back to this thread; null
            // when the calendar is built on a thread without a context.
            _context = SynchronizationContext.Current;
            // First tick after one second, then one every second.
            _timer = _clock.CreateTimer(_ => OnTimer(), null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
        }

        #region Properties
        public DateTime Now => _clock.GetLocalNow().DateTime;

        /// <summary>Whether events fire at their time.</summary>
        public bool IsActive
        {
            get => _isActive;
            // Saved at once, since the active flag is stored in the file.
            set => SetValue(nameof(IsActive), ref _isActive, value, (o, n) => Save());
        }

        /// <summary>
        /// Compared by calendar day of the trigger time: an occurrence at 23:00 yesterday is past,
        /// and one at 08:00 today is current even after it fired.
        /// </summary>
        public IEnumerable<Event> PastEvents => Occurrences.Where(e => e.TriggerDate.Date < Now.Date);

        public IEnumerable<Event> CurrentEvents => Occurrences.Where(e => e.TriggerDate.Date == Now.Date);

        public IEnumerable<Event> UpcomingEvents => Occurrences.Where(e => e.TriggerDate.Date > Now.Date);

        /// <summary>Today's occurrence that fired last.</summary>
        public Event ActiveEvent => CurrentEvents.LastOrDefault(e => e.TriggerDate <= Now);

        /// <summary>
        /// Every occurrence of every group, sorted by trigger time and materialized into a list.
        /// </summary>
        private IEnumerable<Event> Occurrences => _groups.SelectMany(g => g).OrderBy(e => e.TriggerDate).ToList();

        /// <summary>
        /// Groups by their main event's start date; used for enumeration and previous/next lookups.
        /// </summary>
        private List<EventCollection> Ordered => _groups.OrderBy(g => g.Main.StartDate).ToList();
        #endregion

        #region Events
        public EventCollection FindGroup(Event calendarEvent)
        {
            // Matches by reference or by ID, so an occurrence copy, which shares its main event's
            // ID, finds its group.
            return calendarEvent == null ? null : _groups.FirstOrDefault(g => g.Main == calendarEvent || g.Main.ID == calendarEvent.ID);
        }

        public EventCollection GetPrevious(EventCollection group)
        {
            var ordered = Ordered;
            int index = ordered.IndexOf(group);
            // Null for the first group or a group not held, where IndexOf gives -1.
            return index > 0 ? ordered[index - 1] : null;
        }

        public EventCollection GetNext(EventCollection group)
        {
            var ordered = Ordered;
            int index = ordered.IndexOf(group);
            // Null for the last group or a group not held.
            return index >= 0 && index < ordered.Count - 1 ? ordered[index + 1] : null;
        }

        public void AddEvent(Event calendarEvent)
        {
            // Horizon is passed as a delegate, so the group can ask for the current window
            // whenever it regenerates.
            AddGroup(new EventCollection(calendarEvent, null, Horizon));
            Changed();
        }

        public void RemoveEvent(EventCollection group)
        {
            // Only a group actually held is unhooked and announced; an unknown or null group is
            // ignored.
            if (group != null && _groups.Remove(group))
            {
                // Unhooked so later edits to the removed main event neither refresh nor save.
                group.Main.PropertyChanged -= OnMainChanged;
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, group));
                Changed();
            }
        }

        /// <summary>Removes every occurrence of the event, or only the one given.</summary>
        public void RemoveRecurringEvent(Event occurrence, bool removeAll)
        {
            var group = FindGroup(occurrence);
            if (group == null)
            {
                return;
            }
            if (removeAll)
            {
                RemoveEvent(group);
                return;
            }
            // Only this date is dropped; the series goes on and the exclusion is saved with the
            // group.
            group.Exclude(occurrence.TriggerDate);
            Changed();
        }

        /// <summary>
        /// Changes one occurrence of a repeating event: only this one (it leaves the series as an event of its own)
        /// or this and the ones after it (the series ends the day before and a new one starts with the new values).
        /// Returns the changed event.
        /// </summary>
        public Event UpdateRecurringEvent(Event occurrence, string name, string description, DateTime date, Playlist<ProPresenterCue> playlist, ProPresenterCue cue, ProPresenterMacro macro, bool updateFutureEvents)
        {
            var group = FindGroup(occurrence);
            if (group == null)
            {
                return null;
            }
            // No repeat days or end date are set here, so a single-occurrence edit becomes a
            // one-off event.
            var changed = new Event
            {
                Name = name,
                Description = description,
                StartDate = date,
                TargetPlaylist = playlist,
                TargetCue = cue,
                TargetMacro = macro
            };
            if (updateFutureEvents)
            {
                // Future edits keep the series' repeat days and end date, starting from the new
                // date.
                changed.RecurrenceDays = group.Main.RecurrenceDays;
                changed.EndDate = group.Main.EndDate;
                return Split(group, occurrence, changed);
            }
            // Excluding the date and adding a separate event detaches this occurrence from the
            // series.
            group.Exclude(occurrence.TriggerDate);
            AddEvent(changed);
            return changed;
        }

        /// <summary>Changes the repeat days or end of a repeating event from this occurrence on. Returns the changed event.</summary>
        public Event UpdateRecurringEventRepeatType(Event occurrence, EventDay days, DateTime? endDate, bool canEnd)
        {
            var group = FindGroup(occurrence);
            if (group == null)
            {
                return null;
            }
            var changed = new Event();
            changed.CopyFrom(group.Main);
            changed.StartDate = occurrence.TriggerDate;
            changed.RecurrenceDays = days;
            // An end date applies only when ending is allowed and some days repeat; with none
            // given, the series ends at this occurrence's trigger time.
            changed.EndDate = canEnd && days != EventDay.NONE ? (endDate ?? occurrence.TriggerDate) : null;
            return Split(group, occurrence, changed);
        }

        /// <summary>Fires the event now.</summary>
        public void ExecuteEvent(Event calendarEvent)
        {
            if (calendarEvent != null)
            {
                TriggerEvent?.Invoke(calendarEvent);
            }
        }

        public IEnumerator<EventCollection> GetEnumerator() => Ordered.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private Event Split(EventCollection group, Event occurrence, Event changed)
        {
            var day = occurrence.TriggerDate.Date;
            // A series starting on or after the split day has nothing left before it, so the whole
            // group goes; splitting at its first occurrence removes it.
            if (group.Main.StartDate.Date >= day)
            {
                RemoveEvent(group);
            }
            else
            {
                // Otherwise the old series stops the day before: a split on the 10th sets its end
                // to the 9th at midnight.
                group.Main.EndDate = day.AddDays(-1);
            }
            // Exclusions on or after the split day carry over to the new series.
            AddGroup(new EventCollection(changed, group.ExcludedDates.Where(d => d >= day), Horizon));
            Changed();
            return changed;
        }

        private void AddGroup(EventCollection group)
        {
            _groups.Add(group);
            // Changes to the main event refresh its occurrences and save; unhooked again in
            // RemoveEvent.
            group.Main.PropertyChanged += OnMainChanged;
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, group));
        }

        private void OnMainChanged(object sender, PropertyChangedEventArgs e)
        {
            // Regenerates the group's occurrences for the edited main event before saving and
            // announcing.
            FindGroup((Event)sender)?.Refresh();
            Changed();
        }

        private DateTime Horizon() => Now.AddDays(HorizonDays);

        private void Changed()
        {
            // Every change is saved at once, then the derived event lists are announced.
            Save();
            RaiseEventLists();
        }

        private void RaiseEventLists()
        {
            OnPropertyChanged(nameof(PastEvents));
            OnPropertyChanged(nameof(CurrentEvents));
            OnPropertyChanged(nameof(UpcomingEvents));
            OnPropertyChanged(nameof(ActiveEvent));
        }
        #endregion

        #region Clock
        private void OnTimer()
        {
            if (_context != null)
            {
                // Posting runs the check and the event handlers on the capturing thread; without a
                // context they run on the timer's thread.
                _context.Post(_ => CheckEvents(), null);
            }
            else
            {
                CheckEvents();
            }
        }

        /// <summary>Fires, once each, the occurrences that came due since the last check while scheduling is on.</summary>
        private void CheckEvents()
        {
            var now = Now;
            var last = _lastCheck;
            // Moved forward before firing, so each occurrence falls in exactly one window, after
            // last and up to now.
            _lastCheck = now;
            if (now.Date != last.Date)
            {
                // On a new day every group regenerates its occurrences, so the horizon moves
                // forward with the date.
                _groups.ForEach(g => g.Refresh());
            }
            // While inactive nothing fires, yet the window still advances, so occurrences missed
            // meanwhile are never fired later. Example: with last 09:59:59 and now 10:00:00, an
            // occurrence at 10:00:00 fires, one at 09:59:59 does not.
            var due = IsActive ? Occurrences.Where(e => e.TriggerDate > last && e.TriggerDate <= now).ToList() : new List<Event>();
            foreach (var calendarEvent in due)
            {
                ExecuteEvent(calendarEvent);
            }
            // Past, current and upcoming depend on today, so they are announced again after a
            // firing or a date change.
            if (due.Count > 0 || now.Date != last.Date)
            {
                RaiseEventLists();
            }
        }
        #endregion

        #region File
        /// <summary>
        /// Saved shape: the active flag and each main event with its excluded dates; occurrences
        /// are regenerated on load.
        /// </summary>
        private class CalendarFile
        {
            public bool IsActive { get; set; }

            public List<EventFile> Events { get; set; } = new List<EventFile>();
        }

        private class EventFile
        {
            public Event Event { get; set; }

            public List<DateTime> ExcludedDates { get; set; } = new List<DateTime>();
        }

        private void Load()
        {
            // With no file, or none yet, the calendar starts empty and inactive.
            if (_file == null || !File.Exists(_file))
            {
                return;
            }
            var data = JsonSerializer.Deserialize<CalendarFile>(File.ReadAllText(_file));
            // Set on the field so loading does not save through the IsActive setter.
            _isActive = data.IsActive;
            foreach (var item in data.Events)
            {
                // Targets are looked up again by ID among the library playlists and macros.
                FindTargets(item.Event);
                // AddGroup rather than AddEvent, so loading neither saves nor announces the event
                // lists.
                AddGroup(new EventCollection(item.Event, item.ExcludedDates, Horizon));
            }
        }

        private static void FindTargets(Event calendarEvent)
        {
            var playlist = calendarEvent.TargetPlaylistID.HasValue ? PlaylistHelper.GetPlaylists(DataVault.LibraryPlaylistCollection, p => p.ID == calendarEvent.TargetPlaylistID).FirstOrDefault() : null;
            // The cue is looked for only inside the found playlist; without one it stays
            // unresolved.
            var cue = playlist?.FirstOrDefault(c => c.ID == calendarEvent.TargetCueID);
            var macro = calendarEvent.TargetMacroID.HasValue ? DataVault.Macros.FirstOrDefault(m => m.ID == calendarEvent.TargetMacroID) : null;
            // A target not found (yet) keeps its ID in the file.
            if (playlist != null)
            {
                calendarEvent.TargetPlaylist = playlist;
            }
            if (cue != null)
            {
                calendarEvent.TargetCue = cue;
            }
            if (macro != null)
            {
                calendarEvent.TargetMacro = macro;
            }
        }

        private void Save()
        {
            if (_file == null)
            {
                return;
            }
            var data = new CalendarFile { IsActive = IsActive };
            foreach (var group in _groups)
            {
                data.Events.Add(new EventFile { Event = group.Main, ExcludedDates = group.ExcludedDates });
            }
            // Creates the folder if needed; the whole file is rewritten on every save.
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
        }
        #endregion
    }
}
