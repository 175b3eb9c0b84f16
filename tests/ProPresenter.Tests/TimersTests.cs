/*
 * Tests for the timer list view model: adding, removing, starting, stopping, resetting, editing
 * and changing the type of timers, plus undo, running-time text and view state kept in app
 * settings. Each instance uses its own temporary base folder and builds TimerCollectionVM over a
 * new CoreManager. Network and link are enabled, so timer commands are recorded in
 * NetworkLinkPeers.Received. Add swaps each timer's clock for a delegate that reads `_now`, so
 * tests move time by adding to `_now` instead of waiting. Timers are checked both as view models
 * (Find) and as TimerData in DataVault.TimerDocument (Data), with Saved reading the document
 * file's text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Pro.Common.Collections;
using Pro.Common.Components.Reversibility;
using Pro.Common.Time;
using Pro.Localization;
using ProPresenter.Controller;
using ProPresenter.Controller.NetworkAPI.Transmit;
using ProPresenter.DO;
using ProPresenter.DO.Timer;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;
using App = ProPresenter.DO.Preferences.App;
using Network = ProPresenter.DO.Preferences.Network;

namespace ProPresenter.Tests
{
    public class TimersTests
    {
        private readonly TimerCollectionVM _vm;
        /// <summary>
        /// The test clock; every timer made by Add reads it, so running time depends only on how
        /// far a test advances it.
        /// </summary>
        private DateTime _now = new DateTime(2026, 12, 10, 14, 0, 0);

        public TimersTests()
        {
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "pp-timers-" + Guid.NewGuid()));
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
            _vm = new TimerCollectionVM(new CoreManager(new ProCoreInstance(null)));
            // Both flags must be on for start and configure messages to reach the linked peers;
            // one test turns link off to see nothing sent.
            Network.Settings.EnableNetwork = Network.Settings.EnableLink = true;
        }

        private ITimerVM Find(Guid id) => _vm.Timers.Single(t => t.ID == id);

        private TimerData Data(Guid id) => DataVault.TimerDocument.Timers.Single(t => t.ID == id);

        /// <summary>
        /// The new timer's ID is found as the one ID present after AddTimerItemCommand but not
        /// before; Single throws unless exactly one was added.
        /// </summary>
        private ITimerVM Add(TimerType type = TimerType.Countdown, double startSeconds = 300, bool overrun = false)
        {
            var before = _vm.Timers.Select(t => t.ID).ToList();
            _vm.AddTimerItemCommand.Execute(null);
            var id = _vm.Timers.Select(t => t.ID).Except(before).Single();
            // The clock is replaced on the stored TimerData before the type is set, and later
            // running-time checks of every type still follow `_now`.
            Data(id).Active.Now = () => _now;
            Find(id).TimerTypeSelectorVM.SelectedTimerType = type;
            // Find is called again because changing the type replaces the view model for the same
            // ID with one of the new kind.
            var timer = Find(id);
            timer.StartTime = TimeSlice.FromSeconds(startSeconds);
            timer.Overrun = overrun;
            return timer;
        }

        private string Saved => File.ReadAllText(DataVault.TimerDocument.FilePath);

        [Fact]
        public void AddedTimerIsAUniquelyNamedCountdownAndIsSaved()
        {
            var first = Add();
            var second = Add();
            Assert.IsType<CountdownTimerVM>(first);
            Assert.StartsWith("Timer", first.Name);
            Assert.NotEqual(first.Name, second.Name);
            Assert.Single(DataVault.TimerDocument.Timers, t => t.Source.Name == second.Name);
            // "timer 2" counts as taken despite its case, so the next free name is "Timer 3".
            Assert.Equal("Timer 3", "Timer".DuplicateName(new[] { "Timer", "timer 2" }, n => n));
            Assert.Contains(second.ID.ToString(), Saved);
            // Reading the document back from its file shows the second timer's name was saved.
            Assert.Contains(second.Name, new TimersDocument(DataVault.TimerDocument.FilePath).Timers.Select(t => t.Source.Name));
            // An unreadable file is not saved over.
            var unreadable = Path.Combine(Path.GetDirectoryName(DataVault.TimerDocument.FilePath), "Unreadable.json");
            // "[" is not valid JSON; adding a timer to a document loaded from it leaves the file's
            // text as it was.
            File.WriteAllText(unreadable, "[");
            new TimersDocument(unreadable).Timers.Add(new TimerData(new Countdown()));
            Assert.Equal("[", File.ReadAllText(unreadable));
        }

        [Fact]
        public void RemovedTimerIsClearedAndLeaves()
        {
            var timer = Add();
            var data = Data(timer.ID);
            // A running timer is removed: its data goes back to Ready and it leaves the list, the
            // document and the saved file.
            _vm.StartCommand.Execute(timer.ID);
            _vm.RemoveTimerCommand.Execute(timer.ID);
            Assert.Equal(TimerState.Ready, data.Active.State);
            Assert.DoesNotContain(_vm.Timers, t => t.ID == timer.ID);
            Assert.DoesNotContain(data, DataVault.TimerDocument.Timers);
            Assert.DoesNotContain(timer.ID.ToString(), Saved);
        }

        [Fact]
        public void StartStopResetOneOrAllRunTheTimersOnTheClock()
        {
            // Trace: the 300 s countdown runs 60 s to 00:04:00 and then holds that while stopped.
            // StartAll resumes it, and 30 s later it shows 00:03:30 while the elapsed timer shows
            // 00:00:30. Reset returns the countdown to Ready at 00:05:00, and ResetAll clears the
            // elapsed one to zero.
            var timer = Add(TimerType.Countdown, 300);
            var other = Add(TimerType.Elapsed, 0);
            _vm.StartCommand.Execute(timer.ID);
            _now = _now.AddSeconds(60);
            Assert.Equal(TimerState.Running, timer.State);
            Assert.Equal("00:04:00", timer.RunningTime);
            Assert.Equal(TimerState.Ready, other.State);
            _vm.StopCommand.Execute(timer.ID);
            _now = _now.AddSeconds(60);
            Assert.Equal(TimerState.Stopped, timer.State);
            Assert.Equal("00:04:00", timer.RunningTime);
            _vm.StartAllCommand.Execute(null);
            _now = _now.AddSeconds(30);
            Assert.Equal("00:03:30", timer.RunningTime);
            Assert.Equal("00:00:30", other.RunningTime);
            _vm.StopAllCommand.Execute(null);
            Assert.Equal(TimerState.Stopped, other.State);
            _vm.ResetCommand.Execute(timer.ID);
            Assert.Equal(TimerState.Ready, timer.State);
            Assert.Equal("00:05:00", timer.RunningTime);
            _vm.ResetAllCommand.Execute(null);
            Assert.Equal("00:00:00", other.RunningTime);
            // The start sent a "timer/start" message carrying the timer's ID to linked machines.
            Assert.Contains(NetworkLinkPeers.Received, m => m.ID == timer.ID && m.Command == "timer/start");
        }

        [Fact]
        public void EditsChangeTheTimerAreSavedAndTellLinkedMachines()
        {
            // With link off, starting the timer sends nothing for it. The ID in its name keeps the
            // later content check from matching another timer's messages.
            Network.Settings.EnableLink = false;
            var timer = Add();
            timer.Name = "Unlinked " + timer.ID;
            _vm.StartCommand.Execute(timer.ID);
            Assert.DoesNotContain(NetworkLinkPeers.Received, m => m.ID == timer.ID);
            Network.Settings.EnableLink = true;
            var name = "Sermon " + Guid.NewGuid();
            timer.Name = name;
            // Each property edit writes through to the stored TimerData and the file, and sends
            // "timer/configure" with the new name.
            timer.EndTime = TimeSlice.FromSeconds(90);
            Assert.Equal(name, Data(timer.ID).Source.Name);
            Assert.True(Data(timer.ID).Source.IsOverRunAllowed == timer.Overrun);
            Assert.Contains(name, Saved);
            Assert.Contains(NetworkLinkPeers.Received, m => m.ID == timer.ID && m.Command == "timer/configure" && m.Content.Contains(name));

            // The type change keeps the name and end time on the new Elapsed view model, and
            // HasEndTime is written to the ElapsedTime source.
            timer.TimerTypeSelectorVM.SelectedTimerType = TimerType.Elapsed;
            var elapsed = Assert.IsType<ElapsedTimerVM>(Find(timer.ID));
            Assert.Equal(name, elapsed.Name);
            Assert.Equal(TimeSlice.FromSeconds(90), elapsed.EndTime);
            elapsed.HasEndTime = true;
            Assert.True(((ElapsedTime)Data(timer.ID).Source).HasEndTime);

            elapsed.TimerTypeSelectorVM.SelectedTimerType = TimerType.CountdownToTime;
            var toTime = Assert.IsType<CountdownToTimeTimerVM>(Find(timer.ID));
            toTime.TimeFormat = TimeFormat.PM;
            Assert.Equal(TimeFormat.PM, ((CountdownToTime)Data(timer.ID).Source).TimeFormat);
            // The saved JSON names the timer's kind in a "$type" field.
            Assert.Contains("\"$type\": \"countdownToTime\"", Saved);
        }

        [Fact]
        public void AddsRemovesAndEditsAreUndoneOnTheStackTheWindowHandsOn()
        {
            UndoStack stack = null;
            // GotFocusCommand hands the window its undo stack through StackChanged; `before` marks
            // how many commits existed, so the loop below stops at that point.
            _vm.StackChanged += s => stack = s;
            _vm.GotFocusCommand.Execute(null);
            var before = stack.Commits.Count;
            var timer = Add();
            var name = timer.Name;
            timer.Name = "Sermon";
            timer.TimerTypeSelectorVM.SelectedTimerType = TimerType.Elapsed;
            _vm.RemoveTimerCommand.Execute(timer.ID);

            // Undo runs newest first: the removal (timer back as Elapsed), then the type change
            // (Countdown again), then the rename (original name).
            stack.Undo();
            Assert.IsType<ElapsedTimerVM>(Find(timer.ID));
            stack.Undo();
            Assert.IsType<CountdownTimerVM>(Find(timer.ID));
            stack.Undo();
            Assert.Equal(name, Data(timer.ID).Source.Name);
            // Undoing down to `before` also reverses the add, so the timer is gone from the list
            // and from the file.
            while (stack.Commits.Count > before)
            {
                stack.Undo();
            }
            Assert.DoesNotContain(_vm.Timers, t => t.ID == timer.ID);
            Assert.DoesNotContain(timer.ID.ToString(), Saved);
        }

        [Fact]
        public void UnknownTimerTypeIsRefused()
        {
            var timer = Add();
            // 42 is no defined TimerType; the setter throws NotSupportedException and the timer
            // stays a Countdown view model.
            Assert.Throws<NotSupportedException>(() => timer.TimerTypeSelectorVM.SelectedTimerType = (TimerType)42);
            Assert.IsType<CountdownTimerVM>(Find(timer.ID));
        }

        [Fact]
        public void ListShowsRunningTimeAndKeepsViewStatesInAppSettings()
        {
            var toTime = (CountdownToTimeTimerVM)Add(TimerType.CountdownToTime);
            // 14.5 × 3600 s is 14:30; the 24-hour text ends with a space, while the PM form of 2.5
            // × 3600 s reads "until 2:30 PM".
            toTime.EndTime = TimeSlice.FromSeconds(14.5 * 3600);
            toTime.TimeFormat = TimeFormat.TwentyFourHour;
            Assert.Equal("until 14:30 ", toTime.RunningTime);
            toTime.EndTime = TimeSlice.FromSeconds(2.5 * 3600);
            toTime.TimeFormat = TimeFormat.PM;
            Assert.Equal("until 2:30 PM", toTime.RunningTime);

            // Expanding a timer is stored in the app settings' TimerViewStates, keyed by timer ID,
            // and survives saving and reloading.
            toTime.IsExpanded = true;
            Assert.True(_vm.Timers.Count(t => t.ID == toTime.ID && t.IsExpanded) == 1);
            App.Settings.UpdateSettingsFile();
            Assert.True(App.Load().TimerViewStates[toTime.ID]);

            // The utility view's selected tab and tab order write through to App.Settings, and the
            // selection survives a save and reload.
            var utility = new UtilityViewVM();
            utility.SelectedViewType = UtilityViewType.Timers;
            utility.UtilityViewTabs.Move(0, 2);
            Assert.Equal(UtilityViewType.Timers, App.Settings.SelectedUtilityView);
            Assert.Equal(utility.UtilityViewTabs, App.Settings.UtilityViewTabs);
            App.Settings.UpdateSettingsFile();
            Assert.Equal(UtilityViewType.Timers, App.Load().SelectedUtilityView);
        }

        /// <summary>
        /// Trace from a 14:00 clock: a 10 s countdown after 15 s stops at zero, or reads -00:00:05
        /// with overrun; elapsed from 5 s plus 75 s is 00:01:20. Counting down to 14:30 after 600 s
        /// leaves 00:20:00, and after 3600 s it is complete, or 30 minutes over with overrun.
        /// </summary>
        [Theory]
        [InlineData(TimerType.Countdown, 10, false, 15, "00:00:00", TimerState.Complete)]
        [InlineData(TimerType.Countdown, 10, true, 15, "-00:00:05", TimerState.Running)]
        [InlineData(TimerType.Elapsed, 5, false, 75, "00:01:20", TimerState.Running)]
        [InlineData(TimerType.CountdownToTime, 0, false, 600, "00:20:00", TimerState.Running)]
        [InlineData(TimerType.CountdownToTime, 0, false, 3600, "00:00:00", TimerState.Complete)]
        [InlineData(TimerType.CountdownToTime, 0, true, 3600, "-00:30:00", TimerState.Running)]
        public void TimerKindsRunningTime(TimerType type, double start, bool overrun, double seconds, string expected, TimerState state)
        {
            var timer = Add(type, start, overrun);
            // The end time of 14:30 is set on every row, but only the CountdownToTime rows use it
            // in their expected text.
            timer.EndTime = TimeSlice.FromSeconds(14.5 * 3600);
            if (timer is CountdownToTimeTimerVM toTime)
            {
                toTime.TimeFormat = TimeFormat.TwentyFourHour;
            }
            _vm.StartCommand.Execute(timer.ID);
            _now = _now.AddSeconds(seconds);
            Assert.Equal(expected, timer.RunningTime);
            Assert.Equal(state, timer.State);
        }
    }
}
