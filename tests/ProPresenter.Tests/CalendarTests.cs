/*
 * Drives the event calendar through the calls its view model and the library service make, storing
 * it in a JSON file under a unique temporary folder. FakeClock supplies the time and captures the
 * calendar's timer callback; Advance moves the time forward and runs that callback at once, so due
 * events fire within the test's own call. Open builds a new EventCalendar on the same file each
 * time, so reopening shows what was saved. The tests cover saving, recurrence, splitting series,
 * targets, browsing by time and firing events through CalendarService.
 */
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Calendar;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Media;
using ProPresenter.DO.Playlists;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>
    /// CalendarVM can't be built here (it keeps a Lazy of its WPF window), so the jobs are driven through the
    /// calendar calls that its commands and setters make, and through CalendarService as LibraryService makes it.
    /// </summary>
    public class CalendarTests
    {
        // Wednesday 9 December 2026, 09:00.
        private static readonly DateTime Wednesday = new DateTime(2026, 12, 9, 9, 0, 0);
        /// <summary>
        /// Each instance has its own clock, starting at the fixed Wednesday 09:00.
        /// </summary>
        private readonly FakeClock _clock = new FakeClock { Time = Wednesday };
        /// <summary>
        /// Each test uses a separate file, so a reopened calendar sees only that test's events.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "pp-calendar-" + Guid.NewGuid(), "Calendar.json");

        // Without a synchronization context the calendar checks its events on the clock's own call.
        private EventCalendar Open()
        {
            // Clearing the context on each Open makes the new calendar check events on the clock's
            // call, not by posting them elsewhere.
            SynchronizationContext.SetSynchronizationContext(null);
            return new EventCalendar(_file, _clock);
        }

        private static Event Weekly(EventCalendar calendar, DateTime start, EventDay days, DateTime? end)
        {
            var e = new Event { Name = "Service", StartDate = start, RecurrenceDays = days, EndDate = end };
            calendar.AddEvent(e);
            return e;
        }

        /// <summary>
        /// The day of the month of each occurrence in a group, in the group's order.
        /// </summary>
        private static int[] Days(EventCollection group) => group.Select(e => e.TriggerDate.Day).ToArray();

        [Fact]
        public void SchedulingOnOffPersistsWithTheCalendar()
        {
            // Each Open reads the file anew, so the flag must be saved when it is set.
            Open().IsActive = true;
            Assert.True(Open().IsActive);
            Open().IsActive = false;
            Assert.False(Open().IsActive);
        }

        [Fact]
        public void AddEditAndRemoveEventsAreSaved()
        {
            var calendar = Open();
            calendar.AddEvent(new Event { StartDate = Wednesday.AddHours(1) });
            // Single().Main is the event the new group was built from. Setting its properties is
            // enough to save them, as the reopen below shows.
            var e = calendar.Single().Main;
            e.Name = "Service";
            e.Description = "Sunday morning";
            e.StartDate = Wednesday.AddHours(2);
            e.EndDate = Wednesday.AddDays(30);
            e.RecurrenceDays = EventDay.Sunday | EventDay.Wednesday;

            var saved = Open().Single().Main;
            Assert.Equal(("Service", "Sunday morning", Wednesday.AddHours(2), Wednesday.AddDays(30), EventDay.Sunday | EventDay.Wednesday),
                (saved.Name, saved.Description, saved.StartDate, saved.EndDate, saved.RecurrenceDays));

            var reopened = Open();
            // FindGroup maps the event back to its group, and removing the group empties the saved
            // calendar.
            reopened.RemoveEvent(reopened.FindGroup(reopened.Single().Main));
            Assert.Empty(Open());
        }

        [Fact]
        public void RecurrenceFallsOnTheChosenDaysUntilTheEnd()
        {
            var calendar = Open();
            Weekly(calendar, Wednesday.AddHours(1), EventDay.Monday | EventDay.Friday, new DateTime(2026, 12, 21));
            var group = calendar.Single();
            // From Wednesday at 10:00 on Mondays and Fridays, occurrences fall on the start day
            // and then 2, 5, 9 and 12 days later. The start day counts although it is not a chosen
            // day, and the end day is included.
            Assert.Equal(new[] { 9, 11, 14, 18, 21 }, Days(group));
            Assert.All(group, o => Assert.Equal(10, o.TriggerDate.Hour));
        }

        [Fact]
        public void RemovingOneOccurrenceKeepsTheOthers()
        {
            var calendar = Open();
            Weekly(calendar, Wednesday, EventDay.Monday | EventDay.Friday, new DateTime(2026, 12, 21));
            var group = calendar.Single();
            // With false, only the third occurrence is removed, in memory and in the file.
            calendar.RemoveRecurringEvent(group.ElementAt(2), false);
            Assert.Equal(new[] { 9, 11, 18, 21 }, Days(group));
            Assert.Equal(new[] { 9, 11, 18, 21 }, Days(Open().Single()));

            // With true, the rest of the series is removed, leaving the calendar empty.
            calendar.RemoveRecurringEvent(group.ElementAt(1), true);
            Assert.Empty(calendar);
        }

        [Fact]
        public void EditingAFutureRecurrenceSplitsTheSeries()
        {
            var calendar = Open();
            var main = Weekly(calendar, Wednesday, EventDay.Monday | EventDay.Friday, new DateTime(2026, 12, 21));
            var occurrence = calendar.Single().ElementAt(3);

            // Editing the fourth occurrence with true splits the series: the first three stay, and
            // that occurrence and the one after it form a new series named Late at 11:00.
            var changed = calendar.UpdateRecurringEvent(occurrence, "Late", null, occurrence.TriggerDate.AddHours(2), null, null, null, true);
            Assert.Equal(new[] { 9, 11, 14 }, Days(calendar.FindGroup(main)));
            Assert.Equal(new[] { 18, 21 }, Days(calendar.FindGroup(changed)));
            Assert.All(calendar.FindGroup(changed), o => Assert.Equal(("Late", 11), (o.Name, o.TriggerDate.Hour)));

            // With false, only the second occurrence of the original series is changed. It becomes
            // a one-off with no recurrence days, so three groups are saved.
            var only = calendar.UpdateRecurringEvent(calendar.FindGroup(main).ElementAt(1), "Special", null, new DateTime(2026, 12, 11, 19, 0, 0), null, null, null, false);
            Assert.Equal(new[] { 9, 14 }, Days(calendar.FindGroup(main)));
            Assert.Equal(EventDay.NONE, only.RecurrenceDays);
            Assert.Equal(3, Open().Count());

            // Changing the repeat days of the new series' second occurrence starts another series
            // at that day, then Fridays until the new end, while the first occurrence keeps its
            // old series.
            var fridays = calendar.UpdateRecurringEventRepeatType(calendar.FindGroup(changed).ElementAt(1), EventDay.Friday, new DateTime(2026, 12, 31), true);
            Assert.Equal(new[] { 18 }, Days(calendar.FindGroup(changed)));
            Assert.Equal(new[] { 21, 25 }, Days(calendar.FindGroup(fridays)));
        }

        [Fact]
        public void ChosenTargetIsSavedAndFoundAgainAndCanBeRemoved()
        {
            var playlist = new GeneralPlaylist { Name = "Sunday" };
            var cue = new MediaCue(new MediaAction()) { Name = "Intro" };
            playlist.Items.Add(cue);
            // The playlist and macro are registered in the shared collections so that a reopened
            // calendar resolves its saved targets to these same objects.
            DataVault.LibraryPlaylistCollection.Add(playlist);
            var macro = new ProPresenterMacro { Name = "Lights" };
            DataVault.Macros.Add(macro);

            var calendar = Open();
            calendar.AddEvent(new Event { StartDate = Wednesday, TargetPlaylist = playlist, TargetCue = cue });
            var saved = Open().Single().Main;
            Assert.Same(playlist, saved.TargetPlaylist);
            Assert.Same(cue, saved.TargetCue);

            var e = calendar.Single().Main;
            e.TargetPlaylist = null;
            e.TargetCue = null;
            e.TargetMacro = macro;
            // Each target change is saved when set, including clearing the macro back to null.
            Assert.Same(macro, Open().Single().Main.TargetMacro);
            e.TargetMacro = null;
            Assert.Null(Open().Single().Main.TargetMacro);
        }

        [Fact]
        public void BrowsesPastCurrentAndUpcomingEventsAndFindsTheCurrentOne()
        {
            // The clock is set to 12:00 on the Wednesday, after that day's 10:00 service.
            _clock.Time = Wednesday.AddHours(3);
            var calendar = Open();
            var all = EventDay.Monday | EventDay.Tuesday | EventDay.Wednesday | EventDay.Thursday | EventDay.Friday;
            Weekly(calendar, new DateTime(2026, 12, 7, 10, 0, 0), all, new DateTime(2026, 12, 11));
            calendar.AddEvent(new Event { Name = "Evening", StartDate = Wednesday.AddHours(10) });

            // The weekday series runs from Monday to Friday. Monday and Tuesday are past, the
            // Wednesday events (the service and the evening one) are current, and Thursday and
            // Friday are upcoming.
            Assert.Equal(new[] { 7, 8 }, calendar.PastEvents.Select(e => e.TriggerDate.Day));
            Assert.Equal(new[] { "Service", "Evening" }, calendar.CurrentEvents.Select(e => e.Name));
            Assert.Equal(new[] { 10, 11 }, calendar.UpcomingEvents.Select(e => e.TriggerDate.Day));
            // The active event is that day's 10:00 service.
            Assert.Equal(new DateTime(2026, 12, 9, 10, 0, 0), calendar.ActiveEvent.TriggerDate);
        }

        [Fact]
        public void AnEventDueNowFiresOnceAndTriggersItsTarget()
        {
            var manager = new CoreManager(new ProCoreInstance(null));
            var calendar = Open();
            var service = new CalendarService(manager, calendar);
            var playlist = new GeneralPlaylist();
            var video = new MediaCue(new MediaAction { Media = new VisualMedia { MediaType = MediaType.Video } });
            playlist.Items.Add(video);
            var macro = new ProPresenterMacro();
            ProPresenterMacro macroFired = null;
            manager.MacroTriggerCompleted += m => macroFired = m;
            int fired = 0;
            service.EventTriggered += e =>
            {
                fired++;
                // As LibraryVM.CalendarEventTriggered: the item (or the playlist's first) and the macro.
                if ((e.TargetCue ?? e.TargetPlaylist?.FirstOrDefault()) is MediaCue media)
                {
                    service.TriggerMedia(media.MediaAction, e.TargetPlaylist);
                }
                if (e.TargetMacro != null)
                {
                    service.TriggerMacro(e.TargetMacro);
                }
            };
            calendar.AddEvent(new Event { StartDate = Wednesday.AddSeconds(30), TargetPlaylist = playlist, TargetMacro = macro });
            calendar.AddEvent(new Event { StartDate = Wednesday.AddMinutes(5) });

            // The calendar is not active yet, so the event due 30 seconds in passes without
            // firing.
            _clock.Advance(TimeSpan.FromMinutes(1));
            Assert.Equal(0, fired);

            calendar.IsActive = true;
            // Once active, the first event is moved to 2 minutes in. The clock then steps to 2 and
            // 3 minutes, and the event fires only once over the two ticks.
            calendar.FindGroup(calendar.First().Main).Main.StartDate = Wednesday.AddMinutes(2);
            _clock.Advance(TimeSpan.FromMinutes(1));
            _clock.Advance(TimeSpan.FromMinutes(1));
            Assert.Equal(1, fired);
            // The playlist's first cue, a video, becomes the active background, with its playlist
            // as the active media playlist, and the macro runs.
            Assert.Same(video.MediaAction, manager.ActiveBackground.MediaAction);
            Assert.Same(playlist, manager.ActiveMediaPlaylist);
            Assert.Same(macro, macroFired);

            // At 6 minutes the second event, due at 5, fires too.
            _clock.Advance(TimeSpan.FromMinutes(3));
            Assert.Equal(2, fired);
        }

        [Fact]
        public void TestFiresTheSelectedEventNow()
        {
            var manager = new CoreManager(new ProCoreInstance(null));
            // The service is given no calendar, yet running the event through the shared DataVault
            // calendar still reaches this service's handler.
            var service = new CalendarService(manager, null);
            var presentation = new CustomPresentation();
            presentation.AddCue();
            var slide = presentation.DefaultArrangement.ArrangedCues[0];
            Event triggered = null;
            service.EventTriggered += e =>
            {
                triggered = e;
                // As LibraryVM does for a presentation item: its first enabled slide.
                service.TriggerSlide(slide);
            };
            // The event is three days ahead, so only ExecuteEvent fires it now.
            var e = new Event { StartDate = DateTime.Now.AddDays(3) };
            DataVault.Calendar.ExecuteEvent(e);
            Assert.Same(e, triggered);
            Assert.Same(slide, manager.ActiveSlide);
            // The first slide of the presentation goes live on the core's slide layer.
            Assert.Equal(slide.Source.SlideAction.Slide.ID, manager.ProCore.SlideLayer);
        }

        private class FakeClock : TimeProvider
        {
            private TimerCallback _tick;

            public DateTime Time { get; set; }

            /// <summary>
            /// A UTC local zone makes the calendar's local time equal to Time, since GetUtcNow
            /// reports Time with a zero offset.
            /// </summary>
            public override TimeZoneInfo LocalTimeZone => TimeZoneInfo.Utc;

            public override DateTimeOffset GetUtcNow() => new DateTimeOffset(Time, TimeSpan.Zero);

            public override ITimer CreateTimer(TimerCallback callback, object state, TimeSpan dueTime, TimeSpan period)
            {
                // Only the latest callback is kept, and the returned timer never fires on its own,
                // so ticks come only from Advance.
                _tick = callback;
                return new Timer(_ => { }, null, Timeout.Infinite, Timeout.Infinite);
            }

            public void Advance(TimeSpan time)
            {
                Time += time;
                // Advance needs a timer to have been created first, since _tick is null until
                // CreateTimer runs.
                _tick(null);
            }
        }
    }
}
