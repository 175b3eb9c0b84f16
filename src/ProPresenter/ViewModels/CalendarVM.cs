/*
 * A view model that exposes an EventCalendar's events for editing in a calendar window. Each
 * editable property reads from SelectedEvent. A write normally goes to the Main event of the group
 * that FindGroup returns. When recurrences are shown and the selected event is not the first in
 * its group, the write instead goes through a prompt and the calendar's recurring-update methods,
 * and any event those return becomes the new selection. Property changes from the calendar and
 * from the selected event are re-raised under linked names so bindings refresh. The window is
 * built lazily on first show, and its visibility changes are passed on through
 * CalendarVisibleChanged.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Utility;
using Pro.UI.Components;
using Pro.UI.Utility;
using ProPresenter.DO;
using ProPresenter.DO.Calendar;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Playlists;
using ProPresenter.UI.Calendar;
using ProPresenter.UI.Calendar.Prompts;
using ProPresenter.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ProPresenter.ViewModels
{
    public class CalendarVM : LinkedNotifyPropertyChangedBase, ICalendarVM
    {
        #region Fields
        private readonly EventCalendar _calendar;
        private readonly ICalendarPrompt _prompt;
        /// <summary>
        /// Lazy, so no window exists until OnShowCalendarCommand first reads Value;
        /// GenerateCalendarWindow then binds it to this instance.
        /// </summary>
        private readonly Lazy<CalendarWindow> _calendarWindow;
        private bool _isActive;
        private Event _selectedEvent;
        private bool _showRecurrences;

        #endregion

        #region Properties
        /// <summary>
        /// One entry per group, namely its Main event, ordered by TriggerDate; individual
        /// recurrence instances come from the three list properties instead.
        /// </summary>
        public IEnumerable<Event> Events => _calendar.Select(g => g.Main).OrderBy(e => e.TriggerDate);
        public IEnumerable<Event> PastEvents => _calendar.PastEvents;
        public IEnumerable<Event> CurrentEvents => _calendar.CurrentEvents;
        public IEnumerable<Event> UpcomingEvents => _calendar.UpcomingEvents;
        public bool IsActive
        {
            get => _isActive;
            // The callback passes the new value on to the calendar, so the toggle command and the
            // constructor both keep _calendar.IsActive in step.
            set => SetValue(nameof(IsActive), ref _isActive, value, (o, n) => _calendar.IsActive = n);
        }
        public Event SelectedEvent
        {
            get { return _selectedEvent; }
            // OnSelectedEventChanged moves the PropertyChanged subscription to the new event and
            // refreshes every editor property.
            set { SetValue(nameof(SelectedEvent), ref _selectedEvent, value, OnSelectedEventChanged); }
        }
        public string EventName
        {
            get { return SelectedEvent?.Name; }
            set
            {
                // The inequality check means an unchanged value never prompts; it falls to the
                // else branch and writes the group's Main directly.
                if (ShouldUpdateRecurrence() && EventName != value)
                {
                    // The other fields are passed at their current values, so only the name
                    // differs in the recurring update.
                    UpdateRecurringEvent(value, Description, StartDate, SelectedEvent.TargetPlaylist, SelectedEvent.TargetCue, SelectedEvent.TargetMacro);
                }
                else
                {
                    if (SelectedEvent is not null)
                    {
                        _calendar.FindGroup(SelectedEvent).Main.Name = value;
                    }
                }
            }
        }
        public string Description
        {
            get { return SelectedEvent?.Description; }
            set
            {
                if (ShouldUpdateRecurrence() && Description != value)
                {
                    UpdateRecurringEvent(EventName, value, StartDate, SelectedEvent.TargetPlaylist, SelectedEvent.TargetCue, SelectedEvent.TargetMacro);
                }
                else
                {
                    if (SelectedEvent is not null)
                    {
                        _calendar.FindGroup(SelectedEvent).Main.Description = value;
                    }
                }
            }
        }
        public DateTime StartDate
        {
            get { return SelectedEvent?.TriggerDate ?? new(); }
            set
            {
                if (ShouldUpdateRecurrence() && StartDate != value)
                {
                    UpdateRecurringEvent(EventName, Description, value, SelectedEvent.TargetPlaylist, SelectedEvent.TargetCue, SelectedEvent.TargetMacro);
                }
                else
                {
                    if (SelectedEvent is not null)
                    {
                        // Despite its name, this variable holds the group's Main event, not the
                        // group.
                        var group = _calendar.FindGroup(SelectedEvent).Main;
                        group.StartDate = value;
                        // Keeps the end no earlier than the start: a start moved to 10 May with an
                        // end of 5 May pushes the end to 10 May. This goes through the EndDate
                        // setter, which writes only while CanEnd is true.
                        EndDate = EndDate < value ? value : EndDate;
                        // Feeds the Main event's recurrence days back through the RecurrenceDays
                        // setter, which takes its direct branch here because
                        // ShouldUpdateRecurrence was false.
                        RecurrenceDays = group.RecurrenceDays;
                    }
                }
            }
        }
        public DateTime EndDate
        {
            // Falls back to StartDate when the event has no end, so a bound date picker always has
            // a value.
            get { return SelectedEvent?.EndDate ?? StartDate; }
            set
            {
                if (ShouldUpdateRecurrence() && EndDate != value)
                {
                    // An end-date change counts as a repeat-type change, so it uses the type
                    // prompt rather than the per-field update prompt.
                    UpdateRecurringEventRepeatType(RecurrenceDays, value, CanEnd);
                }
                else
                {
                    if (SelectedEvent is not null && CanEnd)
                    {
                        _calendar.FindGroup(SelectedEvent).Main.EndDate = value;
                    }
                }
            }
        }
        public bool CanEnd
        {
            // Derived solely from whether EndDate is non-null; no separate flag is stored.
            get { return SelectedEvent?.EndDate is not null; }
            set
            {
                if (ShouldUpdateRecurrence() && CanEnd != value)
                {
                    UpdateRecurringEventRepeatType(RecurrenceDays, SelectedEvent?.EndDate, value);
                }
                else
                {
                    if (SelectedEvent is not null)
                    {
                        // Turning the end on stores the EndDate getter's value, which is StartDate
                        // when no end existed yet; turning it off clears the end to null.
                        _calendar.FindGroup(SelectedEvent).Main.EndDate = value ? EndDate : null;
                    }
                }
            }
        }
        public EventDay RecurrenceDays
        {
            // NONE when nothing is selected, so day toggles start from an empty set.
            get { return SelectedEvent?.RecurrenceDays ?? EventDay.NONE; }
            set
            {
                if (ShouldUpdateRecurrence() && RecurrenceDays != value)
                {
                    UpdateRecurringEventRepeatType(value, SelectedEvent?.EndDate, CanEnd);
                }
                else
                {
                    if (SelectedEvent is not null)
                    {
                        _calendar.FindGroup(SelectedEvent).Main.RecurrenceDays = value;
                    }
                }
            }
        }
        public object TargetAction
        {
            // The cue takes precedence over the playlist, and the playlist over the macro. Because
            // setting a cue also stores its containing playlist, the cue is the value reported.
            get { return (object)SelectedEvent?.TargetCue ?? SelectedEvent?.TargetPlaylist ?? (object)SelectedEvent?.TargetMacro; }
            set
            {
                Playlist<ProPresenterCue> playlist = null;
                ProPresenterCue cue = null;
                ProPresenterMacro macro = null;
                switch (value)
                {
                    case Playlist<ProPresenterCue> p:
                        playlist = p;
                        break;
                    case ProPresenterCue c:
                        // Searches the library playlists for the one holding the cue, so the event
                        // keeps both. The playlist stays null when none contains the cue.
                        playlist = PlaylistHelper.GetPlaylists<ProPresenterCue>(Playlists).FirstOrDefaultOf<Playlist<ProPresenterCue>>(p => p.Contains(c));
                        cue = c;
                        break;
                    case ProPresenterMacro m:
                        macro = m;
                        break;
                }
                // Unlike the other setters, this compares nothing with the current target, so
                // every change on a recurrence instance prompts.
                if (ShouldUpdateRecurrence())
                {
                    UpdateRecurringEvent(EventName, Description, SelectedEvent.TriggerDate, playlist, cue, macro);
                }
                else
                {
                    if (SelectedEvent is not null)
                    {
                        var group = _calendar.FindGroup(SelectedEvent).Main;
                        group.TargetPlaylist = playlist;
                        group.TargetCue = cue;
                        group.TargetMacro = macro;
                    }
                }
            }
        }
        /// <summary>
        /// Raised with the window's new IsVisible value.
        /// </summary>
        public event Action<bool> CalendarVisibleChanged;
        public bool ShowRecurrences
        {
            get => _showRecurrences;
            set
            {
                SetValue(nameof(ShowRecurrences), ref _showRecurrences, value, (o, n) =>
                {
                    if (n)
                    {
                        // Turning recurrences on selects the first past instance, otherwise the
                        // first current one, otherwise the first upcoming one.
                        SelectedEvent = PastEvents.FirstOrDefault() ?? CurrentEvents.FirstOrDefault() ?? UpcomingEvents.FirstOrDefault();
                    }
                    else
                    {
                        // Turning them off maps the selected instance back to its group's Main, or
                        // to null when no group is found.
                        SelectedEvent = _calendar.FindGroup(SelectedEvent)?.Main;
                    }
                });
            }
        }
        /// <summary>
        /// Builds a fresh array on each read; the constructor raises a change for this property
        /// whenever the library collection is modified.
        /// </summary>
        public IEnumerable<IPlaylist<ProPresenterCue>> Playlists => DataVault.LibraryPlaylistCollection.ToArray<IPlaylist<ProPresenterCue>>();
        public MacroCollection Macros => DataVault.Macros;
        #endregion

        #region Commands
        /// <summary>
        /// Each getter builds a new RelayCommand, and the can-execute lambdas read live state each
        /// time they run.
        /// </summary>
        public ICommand<GeneralPlaylist> ShowCalendarCommand => new RelayCommand<GeneralPlaylist>(OnShowCalendarCommand);
        public ICommand TestCommand => new RelayCommand(OnTestCommand);
        /// <summary>
        /// Enabled only when there are events and the calendar reports an active one.
        /// </summary>
        public ICommand GotoCurrentEventCommand => new RelayCommand(OnGoToCurrentEventCommand, () => Events.Any() && _calendar.ActiveEvent is not null);
        public ICommand AddEventCommand => new RelayCommand(OnAddEventCommand);
        public ICommand RemoveEventCommand => new RelayCommand(OnRemoveEventCommand, () => SelectedEvent is not null);
        public ICommand<EventDay> SetDaysCommand => new RelayCommand<EventDay>(OnSetDayCommand);
        public ICommand<Playlist<ProPresenterCue>> SelectTargetPlaylistCommand => new RelayCommand<Playlist<ProPresenterCue>>(OnSelectTargetPlaylistCommand);
        public ICommand<ProPresenterCue> SelectTargetCueCommand => new RelayCommand<ProPresenterCue>(OnSelectTargetCueCommand);
        public ICommand RemoveTargetCommand => new RelayCommand(OnRemoveTargetCommand);
        public ICommand ToggleCalendarEnabledCommand => new RelayCommand(() => IsActive = !IsActive);
        public ICommand<ProPresenterMacro> SelectTargetMacroCommand => new RelayCommand<ProPresenterMacro>(OnSelectTargetMacroCommand);
        #endregion

        #region Constructor
        public CalendarVM(EventCalendar calendar, ICalendarPrompt prompt = null)
        {
            _calendar = calendar;
            // Goes through the setter, whose callback writes the same value back to the calendar.
            IsActive = _calendar.IsActive;
            // Setting this before the links are hooked up still subscribes to the first event
            // through OnSelectedEventChanged.
            SelectedEvent = _calendar.FirstOrDefault()?.Main;
            _prompt = prompt ?? new CalendarPrompt();
            _calendarWindow = new Lazy<CalendarWindow>(GenerateCalendarWindow);

            HookupLinkedProperties();

            DataVault.LibraryPlaylistCollection.CollectionModified += (p) => OnPropertyChanged(nameof(Playlists));
        }
        #endregion

        #region Methods
        private void HookupLinkedProperties()
        {
            // A change to any one of the calendar's three lists re-raises all three lists and
            // Events.
            LinkProperties(new string[] { nameof(PastEvents), nameof(CurrentEvents), nameof(UpcomingEvents) }, new string[] { nameof(PastEvents), nameof(CurrentEvents), nameof(UpcomingEvents), nameof(Events) });
            LinkProperties(nameof(Event.Name), nameof(EventName));
            LinkProperties(nameof(Event.Description), nameof(Description));

            LinkProperties(new string[] { nameof(Event.StartDate), nameof(Event.TriggerDate) }, nameof(StartDate));
            LinkProperties(nameof(Event.EndDate), new string[] { nameof(Event.EndDate), nameof(CanEnd) });
            // The source name and the view model property name are the same here.
            LinkProperties(nameof(Event.RecurrenceDays), nameof(Event.RecurrenceDays));
            LinkProperties(new string[] { nameof(Event.TargetPlaylist), nameof(Event.TargetCue), nameof(Event.TargetMacro) }, nameof(TargetAction));

            // Covers calendar-level changes; changes on the selected event arrive through the
            // subscription in OnSelectedEventChanged.
            _calendar.PropertyChanged += RaiseLinkedValues;
        }

        private CalendarWindow GenerateCalendarWindow()
        {
            var window = new CalendarWindow().WithDataContext(this);
            window.IsVisibleChanged += (s, e) => CalendarVisibleChanged?.Invoke((bool)e.NewValue);
            return window;
        }
        #endregion

        #region Event Handlers
        private void OnShowCalendarCommand(GeneralPlaylist playlist)
        {
            if (playlist is not null)
            {
                // Selects the first Main event that targets this playlist, or null when there is
                // none.
                SelectedEvent = Events.FirstOrDefault(e => e.TargetPlaylist == playlist);
            }
            // Toggles visibility, and the first call creates the window.
            _calendarWindow.Value.Visibility = _calendarWindow.Value.IsVisible ? Visibility.Collapsed : Visibility.Visible;
        }
        private void OnTestCommand() => _calendar.ExecuteEvent(SelectedEvent);
        private void OnGoToCurrentEventCommand() => SelectedEvent = _calendar.ActiveEvent;
        private void OnAddEventCommand()
        {
            // A new event starts one hour after the last group's Main start, or one hour from now
            // when the calendar is empty. It has no end date.
            var newEvent = new Event
            {
                StartDate = GetNextHour(_calendar.LastOrDefault()?.Main.StartDate ?? DateTime.Now),
                EndDate = null
            };
            _calendar.AddEvent(newEvent);
            SelectedEvent = newEvent;
        }
        private static DateTime GetNextHour(DateTime date) => date.AddHours(1).TruncateSeconds().TruncateMilliseconds();
        private void OnRemoveEventCommand()
        {
            // The group is looked up before removal so that its neighbours can still be found.
            var eventGroup = _calendar.FindGroup(SelectedEvent);
            if (!ShouldUpdateRecurrence())
            {
                // The replacement selection is taken before RemoveEvent, trying the previous group
                // first and then the next one.
                var newSelected = _calendar.GetPrevious(eventGroup)?.Main ?? _calendar.GetNext(eventGroup)?.Main;
                _calendar.RemoveEvent(eventGroup);
                SelectedEvent = newSelected;
            }
            else
            {
                if (_prompt.ConfirmRemoveEvent(out bool removeFuture))
                {
                    // Removing future instances selects a neighbouring group. Otherwise the
                    // selection moves to the previous instance within the same group.
                    var newSelected = removeFuture ? (_calendar.GetPrevious(eventGroup)?.Main ?? _calendar.GetNext(eventGroup)?.Main) : eventGroup.GetPrevious(SelectedEvent);
                    _calendar.RemoveRecurringEvent(SelectedEvent, removeFuture);
                    SelectedEvent = newSelected;
                }
            }
        }
        private void OnSetDayCommand(EventDay day)
        {
            // Toggles a single flag. For example, Monday|Wednesday toggled with Monday leaves
            // Wednesday. Each assignment goes through the setter and may prompt.
            if (RecurrenceDays.HasFlag(day))
            {
                RecurrenceDays &= ~day;
            }
            else
            {
                RecurrenceDays |= day;
            }
            // An empty day set cannot carry an end date, so the end is cleared.
            if (RecurrenceDays == EventDay.NONE)
            {
                CanEnd = false;
            }
        }

        private void OnSelectTargetPlaylistCommand(Playlist<ProPresenterCue> playlist) => TargetAction = playlist;
        private void OnSelectTargetMacroCommand(ProPresenterMacro macro) => TargetAction = macro;
        private void OnSelectTargetCueCommand(ProPresenterCue cue) => TargetAction = cue;
        private void OnRemoveTargetCommand() => TargetAction = null;
        #endregion

        #region Recurrence
        /// <summary>
        /// True when the selected event is the first one that its group enumerates.
        /// </summary>
        private bool IsFirstUpcomingEvent() => _calendar.FindGroup(SelectedEvent).FirstOrDefault() == SelectedEvent;

        /// <summary>
        /// The prompting path applies only while instances are shown and the selection is a later
        /// instance, not the group's first.
        /// </summary>
        private bool ShouldUpdateRecurrence() => ShowRecurrences && SelectedEvent is not null && !IsFirstUpcomingEvent();

        private void UpdateRecurringEvent(string name, string description, DateTime date, Playlist<ProPresenterCue> playlist, ProPresenterCue cue, ProPresenterMacro macro)
        {
            bool updateFutureEvents;
            // The local function captures updateFutureEvents, which the out argument assigns
            // before the function is called.
            Event updateEvent() => _calendar.UpdateRecurringEvent(SelectedEvent, name, description, date, playlist, cue, macro, updateFutureEvents);
            if (_prompt.ConfirmUpdateEvent(out updateFutureEvents))
            {
                var newSelected = updateEvent();
                // A null result keeps the current selection.
                if (newSelected is not null)
                {
                    SelectedEvent = newSelected;
                }
            }
        }
        private void UpdateRecurringEventRepeatType(EventDay day, DateTime? newEndDate, bool canEnd)
        {
            Event updateEventType() => _calendar.UpdateRecurringEventRepeatType(SelectedEvent, day, newEndDate, canEnd);
            // This prompt gives no choice about future events; a confirmation applies the repeat
            // change as a whole.
            if (_prompt.ConfirmUpdateEventType())
            {
                var newSelected = updateEventType();
                if (newSelected is not null)
                {
                    SelectedEvent = newSelected;
                }
            }
        }
        #endregion
        #region SelectedEvent Refresh Handling
        /// <summary>
        /// Detaching the old event stops its changes from refreshing the editors. The raises below
        /// then refresh every editor property for the new selection.
        /// </summary>
        private void OnSelectedEventChanged(Event o, Event n)
        {
            if (o is not null)
            {
                o.PropertyChanged -= RaiseLinkedValues;
            }
            if (n is not null)
            {
                n.PropertyChanged += RaiseLinkedValues;
            }
            OnPropertyChanged(nameof(EventName));
            OnPropertyChanged(nameof(Description));
            OnPropertyChanged(nameof(StartDate));
            OnPropertyChanged(nameof(EndDate));
            OnPropertyChanged(nameof(CanEnd));
            OnPropertyChanged(nameof(RecurrenceDays));
            OnPropertyChanged(nameof(TargetAction));
        }
        #endregion
    }
}
