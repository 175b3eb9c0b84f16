/*
 * Tests MessagesVM by driving its commands and checking three things: the view model, the message
 * file under DataVault.MessagesPath, and the message layer of the CoreManager's ProCore. Each test
 * instance points the common paths at a new temp folder, loads the localizations and builds one
 * manager and view model. Messages are created through Add, which also makes the new message
 * active, so later text, template and token commands act on it. The time-based tests poll the
 * active messages with short sleeps instead of waiting a fixed time. Tests that add timers to the
 * shared TimerDocument remove them again at the end.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Pro.Common.Time;
using Pro.DO.Token;
using Pro.Localization;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.Controller.NetworkAPI.Receive;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Messages;
using ProPresenter.DO.Timer;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;
using Settings = ProPresenter.DO.Preferences.MessagesPreferences;

namespace ProPresenter.Tests
{
    public class MessagesTests
    {
        private readonly CoreManager _manager;
        private readonly MessagesVM _vm;

        public MessagesTests()
        {
            // The GUID makes a new folder for each test instance, so files saved by one test are
            // written to a path no other test uses.
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "pp-messages-" + Guid.NewGuid()));
            // The localizations are loaded with the invariant culture before any view model
            // exists; the label assertions below compare against the text these files supply.
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
            _manager = new CoreManager(new ProCoreInstance(null));
            _vm = NewVM(_manager);
        }

        /// <summary>
        /// Builds a second view model over the same manager, so a test can check what a freshly
        /// opened view restores.
        /// </summary>
        private static MessagesVM NewVM(CoreManager manager) => new MessagesVM(manager, new ssAPIOutput(manager));

        /// <summary>
        /// Setting Text after AddMessageCommand edits the message the command just made active, and
        /// that same message is returned.
        /// </summary>
        private Message Add(string text = "")
        {
            _vm.AddMessageCommand.Execute(null);
            _vm.Text = text;
            return _vm.ActiveMessage;
        }

        /// <summary>
        /// Takes a snapshot as an array, so each assertion sees the layer's contents at that
        /// moment.
        /// </summary>
        private ProMessageLayerItem[] Layer => _manager.ProCore.MessageLayer.ToArray();

        [Fact]
        public void PickedMessageComesBackAtStart()
        {
            var first = Add();
            Add();
            _vm.SelectMessageCommand.Execute(first);
            // The settings file is written first, so the following Load reads the selection back
            // from disk and not from memory.
            Settings.Settings.UpdateSettingsFile();
            Assert.Equal(first.ID, Settings.Load().SelectedMessageID);
            // Assert.Same passes because the new view model shares the manager, so the restored
            // message is the same instance and not a copy.
            Assert.Same(first, NewVM(_manager).ActiveMessage);
        }

        [Fact]
        public void AddedMessageHasUniqueNameTemplateAndIsSaved()
        {
            var template = DataVault.Themes.DefaultTheme.First();
            var first = Add();
            var second = Add();
            // The second default name gets the suffix " 2", so the names stay unique.
            Assert.Equal(new[] { "New Message", "New Message 2" }, new[] { first.Name, second.Name });
            Assert.Same(second, _vm.ActiveMessage);
            Assert.Equal(template.ID, second.SelectedTemplate.ID);
            // Reloading the collection from disk shows that each add is saved, in the order the
            // messages were added.
            Assert.Equal(new[] { first.ID, second.ID }, new MessageCollection(DataVault.MessagesPath).Select(m => m.ID));
            // An unreadable file is not saved over.
            File.WriteAllText(DataVault.MessagesPath, "[");
            new MessageCollection(DataVault.MessagesPath).AddNewMessage("New", false);
            Assert.Equal("[", File.ReadAllText(DataVault.MessagesPath));
        }

        [Fact]
        public void EditsAndTextEditsAreOneUndoCommit()
        {
            var message = Add("Hello");
            // The visibility flag and the chosen template go straight onto the active message, as
            // the next two asserts show.
            _vm.IsVisibleOnNetwork = true;
            var template = new DO.Themes.TemplateSlide { Name = "Lower third" };
            _vm.SelectTemplateCommand.Execute(template);
            Assert.Same(template, message.SelectedTemplate);
            Assert.True(message.IsVisibleOnNetwork);
            // Edits made between DocumentChangeStarted and DocumentChangeEnded form one commit, so
            // the single Undo below returns to "Hello" and not to "Hello t".
            _vm.DocumentChangeStartedCommand.Execute(false);
            _vm.Text = "Hello t";
            _vm.Text = "Hello there";
            _vm.DocumentChangeEndedCommand.Execute(true);
            // Ending the change also saves the final text to the file.
            Assert.Equal("Hello there", new MessageCollection(DataVault.MessagesPath).Single().Text);
            _vm.Messages.UndoStack.Undo();
            Assert.Equal("Hello", _vm.Text);
        }

        [Fact]
        public void WithoutMessageTheTemplateFallsBackToDefaultTheme()
        {
            Assert.Null(_vm.ActiveMessage);
            Assert.Same(DataVault.Themes.DefaultTheme.First(), _vm.SelectedTemplate);
        }

        [Fact]
        public void TokensLandAfterTheTextAndShow()
        {
            var timer = new TimerData(new Countdown { Name = "Service", StartTime = TimeSlice.FromSeconds(90) });
            DataVault.TimerDocument.Timers.Add(timer);
            var message = Add("Parent of ");
            Assert.Equal(new[] { "Name", "Number", "Clock" }, _vm.AvailableTokens.Select(t => t.Name));
            var name = (TextToken)_vm.AvailableTokens.First();
            _vm.AddTokenCommand.Execute(name);
            _vm.AddCustomTokenCommand.Execute("Room");
            _vm.AddTokenCommand.Execute(_vm.Timers.Single(t => t.Timer == timer));
            // "Parent of " is 10 characters long, so the Name, custom and Clock tokens are placed
            // at 10, 11 and 12, one position each after the text.
            Assert.Equal(new[] { 10, 11, 12 }, message.Tokens.Select(t => t.Index));
            ((TextToken)message.Tokens[0]).Data.Text = "Ann";
            ((TextToken)message.Tokens[1]).Data.Text = " to room 4 in ";
            // The message holds its own copy of the Name token, so filling it in leaves the
            // available token's text empty.
            Assert.Equal(string.Empty, name.Data.Text);
            Assert.Equal(3, _vm.ActiveMessageTokens.Count());
            // The 90-second countdown renders as 00:01:30 after the two filled-in text tokens.
            Assert.Equal("Parent of Ann to room 4 in 00:01:30", message.GetDisplayText());
            Assert.Equal(message.GetDisplayText(), new MessageCollection(DataVault.MessagesPath).Single().GetDisplayText());
            DataVault.TimerDocument.Timers.Remove(timer);
        }

        [Fact]
        public void DismissalChoices()
        {
            var message = Add();
            Assert.Equal("Manually", _vm.DismissalLabel);
            _vm.SetMessageClearTimeCommand.Execute(TimeSlice.FromSeconds(15));
            // Setting a clear time also switches the clear type to AfterTime.
            Assert.Equal(MessageClearType.AfterTime, message.ClearType);
            Assert.Equal("After 15 Seconds", _vm.DismissalLabel);
            _vm.SetMessageClearTypeCommand.Execute(MessageClearType.AfterTimerExpire);
            // Switching to AfterTimerExpire sets TimeToRemove to -1 seconds, which no longer
            // counts as a time.
            Assert.Equal(-1.0, message.TimeToRemove.TotalSeconds);
            Assert.Equal("After Timer Expires", _vm.DismissalLabel);
        }

        [Fact]
        public void MessageSetToClearAfterTimeLeavesTheOutput()
        {
            Add("Soon gone");
            _vm.SetMessageClearTimeCommand.Execute(TimeSlice.FromSeconds(0.2));
            _vm.ShowMessageCommand.Execute(null);
            Assert.Single(Layer);
            // Polls at most 50 times at 50 ms, about 2.5 s against the 0.2 s clear time, and stops
            // as soon as nothing is active.
            for (var i = 0; i < 50 && _vm.ActiveMessages.Any(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.Empty(_vm.ActiveMessages);
            Assert.Empty(Layer);
        }

        [Fact]
        public void MessageShowsWithTokensResolvedAndClears()
        {
            var message = Add("Welcome ");
            _vm.AddCustomTokenCommand.Execute("Guest");
            ((TextToken)message.Tokens.Single()).Data.Text = "Sam";
            Assert.True(_vm.ShowMessageCommand.CanExecute(null));
            var raised = 0;
            // Counts only ActiveMessages notifications, so showing the message must raise that
            // property exactly once.
            _vm.PropertyChanged += (s, e) => raised += e.PropertyName == nameof(_vm.ActiveMessages) ? 1 : 0;
            _vm.ShowMessageCommand.Execute(null);
            Assert.Equal(1, raised);
            Assert.Equal("Welcome Sam", Layer.Single().Text);
            Assert.Same(message, _vm.ActiveMessages.Single());
            // While the active message is already shown, showing it again is disabled.
            Assert.False(_vm.ShowMessageCommand.CanExecute(null));
            _vm.ClearMessageCommand.Execute(null);
            Assert.Empty(Layer);

            var other = Add("Other");
            _vm.SelectMessageCommand.Execute(message);
            _vm.ShowMessageCommand.Execute(null);
            _vm.SelectMessageCommand.Execute(other);
            _vm.ShowMessageCommand.Execute(null);
            _vm.SelectedMessages.Add(other);
            _vm.ClearSelectedMessagesCommand.Execute(null);
            // Only the selected message is cleared, and the other one stays active.
            Assert.Same(message, _vm.ActiveMessages.Single());
            _vm.ClearAllMessagesCommand.Execute(null);
            Assert.Empty(_manager.ActiveMessages);
            Assert.Empty(Layer);
        }

        [Fact]
        public void TokenTimerStartsStopsAndResets()
        {
            var timer = new TimerData(new Countdown { Name = "Countdown", StartTime = TimeSlice.FromSeconds(60) });
            _vm.StartCommand.Execute(timer);
            Assert.Equal(TimerState.Running, timer.Active.State);
            Thread.Sleep(30);
            _vm.StopCommand.Execute(timer);
            Assert.Equal(TimerState.Stopped, timer.Active.State);
            // After 30 ms of running the countdown is below its 60-second start. Reset then brings
            // it back to exactly 60.
            Assert.True(timer.Active.RunningTime.TotalSeconds < 60);
            _vm.ResetCommand.Execute(timer);
            Assert.Equal(60, timer.Active.RunningTime.TotalSeconds);
        }

        [Fact]
        public void MessageSetToClearAfterTimerExpiresLeavesWithIt()
        {
            var timer = new TimerData(new Countdown { Name = "Short", StartTime = TimeSlice.FromSeconds(0.3) });
            DataVault.TimerDocument.Timers.Add(timer);
            Add("Starts in ");
            _vm.AddTokenCommand.Execute(_vm.Timers.Single(t => t.Timer == timer));
            _vm.SetMessageClearTypeCommand.Execute(MessageClearType.AfterTimerExpire);
            _vm.StartCommand.Execute(timer);
            _vm.ShowMessageCommand.Execute(null);
            // Polls at most 60 times at 50 ms, about 3 s against the 0.3 s countdown, until the
            // message clears with the timer.
            for (var i = 0; i < 60 && _vm.ActiveMessages.Any(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.Empty(Layer);
            DataVault.TimerDocument.Timers.Remove(timer);
        }

        [Fact]
        public void TransitionPersistsAndDrivesTheOutput()
        {
            _vm.TransitionHandler.SelectedTransition = DataVault.Transitions.Transitions.Single(t => t.Name == "Dissolve");
            Assert.Equal("Dissolve", _manager.MessagesTransition.Name);
            // A view model over a brand-new CoreManager still reads "Dissolve", so the choice is
            // persisted and not only held by this manager.
            Assert.Equal("Dissolve", NewVM(new CoreManager(new ProCoreInstance(null))).SelectedTransition.Name);
            Add("Hi");
            _vm.ShowMessageCommand.Execute(null);
            Assert.Equal("Dissolve", Layer.Single().TransitionName);
            // Puts the cut transition back, because the selection is persisted for later tests.
            _vm.SelectedTransition = DataVault.Transitions.CutTransition.LoadParameters();
        }

        [Fact]
        public void ClipboardPastesAfterTheSelection()
        {
            var a = Add("a");
            var b = Add("b");
            var c = Add("c");
            _vm.SelectedMessages.Add(c);
            _vm.CopyCommand.Execute(null);
            _vm.SelectedMessages.Clear();
            _vm.SelectedMessages.Add(a);
            Assert.True(_vm.PasteCommand.CanExecute(null));
            // The copy of c is pasted right after the selected a, at index 1. It gets a new ID and
            // becomes the selection.
            _vm.PasteCommand.Execute(null);
            Assert.Equal(new[] { "a", "c", "b", "c" }, _vm.Messages.Select(m => m.Text));
            Assert.NotEqual(c.ID, _vm.Messages[1].ID);
            Assert.Same(_vm.Messages[1], _vm.SelectedMessages.Single());

            _vm.DuplicateCommand.Execute(null);
            // Duplicate inserts another c next to the pasted one. Cut then removes one c and
            // Delete removes b, which leaves three messages.
            Assert.Equal(new[] { "a", "c", "c", "b", "c" }, _vm.Messages.Select(m => m.Text));
            _vm.CutCommand.Execute(null);
            _vm.SelectedMessages.Add(b);
            _vm.DeleteCommand.Execute(null);
            Assert.Equal(new[] { "a", "c", "c" }, _vm.Messages.Select(m => m.Text));
        }

        [Fact]
        public void NetworkOffShowsTheAlert()
        {
            MessageDialogRequest shown = null;
            // The presenter records the request and answers with its default button, so no real
            // dialog opens.
            MessageDialogService.Presenter = r => (shown = r).DefaultButton;
            MessagesVM.AssignServerStateHandler(new ServerStateHandler());
            DO.Preferences.Network.Settings.EnableNetwork = false;
            _vm.OpenNetworkMessagesCommand.Execute(null);
            Assert.Equal("Network Disabled", shown.Title);
            Assert.Equal(new Enum[] { DefaultButtons.OK }, shown.Buttons);
            // Resets the static presenter, so later tests don't go on recording into this closure.
            MessageDialogService.Presenter = null;
        }
    }
}
