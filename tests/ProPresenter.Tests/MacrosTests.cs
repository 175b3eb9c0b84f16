/*
 * Tests for macro handling that work directly on the shared DataVault.Macros collection. They
 * build the same objects the macro commands build: the clipboard helper, the drop operation with
 * its handlers, the trigger service, the validator and the calendar. The constructor points
 * CommonPaths at a fresh temp folder, loads the localized strings and empties the collection, so
 * each test starts with no macros and writes its files into its own folder. Many tests reload the
 * collection with MacroCollection.Load from FilePath to check that a change reached disk. The
 * trigger test puts many kinds of action into one macro, then reads the ProCore layers and the
 * manager's state after a single trigger.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Pro.DO.Triggering;
using Pro.Localization;
using Pro.Editor.Macros;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs.Communication;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Calendar;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Looks;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Media;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Playlists;
using ProPresenter.DO.Timer;
using ProPresenter.UI;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>
    /// MacroItemVM can't be loaded here (IMacroItemVM names the WPF Color), so MacroCollectionVM can't hold a
    /// macro: these drive the parts beneath its commands as it builds them: the macros document, the clipboard,
    /// the drop operation with the macro providers, the trigger service, the validator and the calendar.
    /// </summary>
    public class MacrosTests
    {
        /// <summary>
        /// Built in a field initializer, so it exists before the constructor body switches the base
        /// folder; xUnit makes a new instance, and so a new manager, for each test.
        /// </summary>
        private readonly CoreManager _manager = new CoreManager(new ProCoreInstance(null));

        public MacrosTests()
        {
            // The GUID in the folder name gives every run its own folder, so saved macro and timer
            // files from other runs can't be read back by MacroCollection.Load.
            CommonPaths.ChangeBaseFolder(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pp-macros-" + Guid.NewGuid())).FullName);
            // Strings must be loaded for LocalizedStrings.Get in OnlyOneMacroTriggersOnStartup;
            // the out value is discarded.
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
            // DataVault is static and outlives a test instance, so the collection is cleared here;
            // counts such as Macros.Count == 4 depend on starting from zero.
            DataVault.Macros.Clear();
        }

        private static MacroCollection Macros => DataVault.Macros;

        /// <summary>
        /// AddMacro appends a macro named "Macro" (EditsMacrosAndSavesThem checks this default),
        /// and the name is replaced right away.
        /// </summary>
        private static ProPresenterMacro Add(string name)
        {
            var macro = Macros.AddMacro();
            macro.Name = name;
            return macro;
        }

        /// <summary>
        /// Names in collection order, so the assertions check order as well as content.
        /// </summary>
        private static string[] Names(MacroCollection macros) => macros.Select(m => m.Name).ToArray();

        [Fact]
        public void EditsMacrosAndSavesThem()
        {
            var a = Macros.AddMacro();
            var b = Add("B");
            Assert.Equal("Macro", a.Name);
            a.Name = "A";
            // The colour is set before the clone and the save, so saved[0].ColorValue must still
            // be 0xFF112233 after the round trip.
            a.ColorValue = 0xFF112233;
            // As OnDuplicateMacroCommand, OnCopyCommand, OnPasteCommand, OnDeleteMacroCommand.
            Macros.InsertMacro((ProPresenterMacro)a.Clone(), Macros.IndexOf(a) + 1);
            // The clone goes in at IndexOf(a) + 1 = 1, right after its source: [A, A, B].
            Assert.Equal(new[] { "A", "A", "B" }, Names(Macros));
            // A duplicate must get its own ID, not share the source's.
            Assert.NotEqual(Macros[0].ID, Macros[1].ID);

            ClipboardManagerHelper.CopyFromCollection(new Macro[] { b });
            Assert.True(ClipboardManagerHelper.CanPasteIntoCollection<Macro>());
            // Pasting at index 1 into [A, A, B] gives [A, B, A, B]; Single also checks that
            // exactly one macro came from the clipboard.
            var pasted = ClipboardManagerHelper.PasteIntoCollection<MacroCollection, Macro>(Macros, 1).Single();
            Assert.Equal(new[] { "A", "B", "A", "B" }, Names(Macros));
            Assert.NotEqual(b.ID, pasted.ID);

            // This removes the cloned A at index 2 and the original b at index 3, leaving [A,
            // pasted B].
            Macros.RemoveMacros(new[] { Macros[2], b });
            Assert.Equal(new[] { "A", "B" }, Names(Macros));
            // One undo restores both removed macros at their old places, which shows the removal
            // was recorded as one step.
            Macros.UndoStack.Undo();
            Assert.Equal(new[] { "A", "B", "A", "B" }, Names(Macros));
            // Redo is needed so the saved file holds the two-macro state that the Load below
            // expects.
            Macros.UndoStack.Redo();

            var saved = MacroCollection.Load(Macros.FilePath);
            Assert.Equal(new[] { "A", "B" }, Names(saved));
            Assert.Equal(0xFF112233, saved[0].ColorValue);
            // IDs match in order, including the pasted macro's new ID, so the file keeps identity
            // as well as names.
            Assert.Equal(Macros.Select(m => m.ID), saved.Select(m => m.ID));
        }

        [Fact]
        public void DropWithoutTargetMakesNewMacrosAndOnOneAddsToIt()
        {
            var a = Add("A");
            var b = Add("B");
            // As MacroCollectionVM builds its drop operation.
            var repoProvider = new MacroActionRepositoryProvider();
            // The media handler gets its own MacroMediaActionRepositoryProvider, while the
            // playlist and action handlers share repoProvider.
            var drop = new ActionDropOperation(new MediaActionHandler(new MacroMediaActionRepositoryProvider(), null), new PlaylistActionHandler(repoProvider), new ActionHandler(repoProvider));

            // With a null target, each dropped cue becomes its own new macro appended after A and
            // B, so the count goes from 2 to 4.
            drop.Execute(new[] { new MediaCue(new MediaAction(MediaHelper.CreateMedia("one.mp4"))), new MediaCue(new MediaAction(MediaHelper.CreateMedia("two.mp3"))) }, Macros, null, false, false);
            Assert.Equal(4, Macros.Count);
            Assert.All(Macros.Skip(2), m => Assert.IsType<MediaAction>(Assert.Single(m.Actions)));

            // Dropped on a with both flags true, the two clear actions go into one new macro at
            // index 0 (count 4 to 5), which pushes a to index 1.
            drop.Execute(new[] { ClearType.Audio, ClearType.Messages }.Select(c => c.ToAction()), Macros, a, true, true);
            Assert.Equal(5, Macros.Count);
            Assert.Equal(2, Macros[0].Actions.Count);
            Assert.Same(a, Macros[1]);

            // Dropped on b with both flags false, no macro is created: the overload returns the
            // new action and reports b as its placement.
            var action = drop.Execute(new[] { a.ToAction() }, Macros, b, false, false, out var placement);
            Assert.Same(b, placement);
            Assert.Same(action, Assert.Single(b.Actions));
            // The reloaded file holds 2 media + 2 clear + 1 macro action = 5 actions, so every
            // drop was saved.
            Assert.Equal(5, MacroCollection.Load(Macros.FilePath).Sum(m => m.Actions.Count));
        }

        [Fact]
        public void TriggerRunsEveryAction()
        {
            var file = Path.Combine(CommonPaths.Base, "clip.mp4");
            File.WriteAllText(file, "");
            var timer = new TimerData(new Countdown { Name = "T", StartTime = Pro.Common.Time.TimeSlice.FromSeconds(300) });
            // The timer goes into the shared timer document before its action is built.
            DataVault.TimerDocument.Timers.Add(timer);
            var message = DataVault.Messages.AddNewMessage("M", false);
            var look = new AudienceLook { Name = "Look" };
            _manager.OutputConfiguration.AudienceLooks.Add(look);
            _manager.ProCore.SetLayerContent(ProLayerIndex.Props, "prop");
            var inner = Add("Inner");
            // inner clears audio when it runs; it is added to the list before the playlist action,
            // so the music layer ends up holding song.mp3 and not "song".
            inner.AddAction(ClearType.Audio.ToAction());
            _manager.ProCore.SetLayerContent(ProLayerIndex.Music, "song");

            var group = DataVault.ClearGroups.AddClearGroup();
            group.ToggleClearTarget(ClearType.AudioEffects);
            _manager.ProCore.SetLayerContent(ProLayerIndex.AudioEffects, "effect");
            var playlist = DataVault.VisualPlaylistCollection.CreatePlaylist();
            ((Playlist<MediaCue>)playlist).Items.Add(new MediaCue(new MediaAction(MediaHelper.CreateMedia("song.mp3"))));
            var screen = new ScreenArrangementBase { Name = "Stage" };
            _manager.OutputConfiguration.StageScreenLayoutMap.AssignScreen(screen, new SlideCue { Name = "Old" });
            var stage = (StageAction)screen.ToAction();
            stage.ScreenAssignments[0].Layout = new DocumentReference { ID = Guid.NewGuid(), Name = "New" };

            var midi = new CommunicationAction { DeviceID = Guid.NewGuid(), Command = new ProPresenter.DO.Communication.MIDICommand { Kind = "NoteOn", Note = 60 } };

            var macro = Add("All");
            var slide = new SlideCue { Name = "Slide", SlideAction = { Slide = new ProPresenter.DO.Slide.Custom.CustomSlide() } };
            // Twelve actions run in this order; the last one refers to the macro itself, yet
            // completed records it only once, after inner.
            new ActionBase[] { new MediaAction(MediaHelper.CreateMedia(file)), slide.ToAction(), ClearType.Prop.ToAction(), timer.ToAction(), message.ToAction(), look.ToAction(),
                inner.ToAction(), playlist.ToAction(), group.ToAction(), stage, midi, macro.ToAction() }.ToList().ForEach(macro.AddAction);
            var completed = new System.Collections.Generic.List<ProPresenterMacro>();
            // MacroTriggerCompleted reports each macro as it finishes, so the list gives the
            // completion order: inner before macro.
            _manager.MacroTriggerCompleted += completed.Add;

            // As MacroCollectionVM's trigger service.
            new TriggerService(_manager, TriggerSource.Trigger).TriggerMacro(macro);

            Assert.Equal(file, ((MediaBase)_manager.ProCore.GetLayerContent(ProLayerIndex.Background)).SourceFile.FullPath);
            Assert.Same(slide.SlideAction.Slide, _manager.ProCore.GetLayerContent(ProLayerIndex.Slide));
            Assert.Null(_manager.ProCore.GetLayerContent(ProLayerIndex.Props));
            Assert.Equal("song.mp3", ((MediaBase)_manager.ProCore.GetLayerContent(ProLayerIndex.Music)).SourceFile.FullPath);
            Assert.Null(_manager.ProCore.GetLayerContent(ProLayerIndex.AudioEffects));
            Assert.Equal("New", _manager.OutputConfiguration.StageScreenLayoutMap.Single().Value.Name);
            Assert.Equal(TimerState.Running, timer.Active.State);
            Assert.Contains(message, _manager.ActiveMessages);
            Assert.Equal(look.ID, _manager.OutputConfiguration.LiveLook.SourceID);
            Assert.Contains(MidiPorts.Sent, m => m.Device == midi.DeviceID && m.Note == 60);
            Assert.Equal(new[] { inner, macro }, completed);
        }

        [Fact]
        public void OnlyOneMacroTriggersOnStartup()
        {
            var first = Add("First");
            var second = Add("Second");
            // Turning the flag on for second clears it on first, so at most one macro triggers at
            // startup, and the reload shows that this is saved too.
            Macros.SetTriggerOnStartup(first, true);
            Macros.SetTriggerOnStartup(second, true);
            Assert.Equal(new[] { second }, Macros.Where(m => m.TriggerOnStartup));
            Assert.Equal(new[] { "Second" }, MacroCollection.Load(Macros.FilePath).Where(m => m.TriggerOnStartup).Select(m => m.Name));

            // The warning text is formatted with both names, as it would be shown when a second
            // macro takes over the startup flag.
            var warning = LocalizedStrings.Get("MACROS_TRIGGER_ON_STARTUP_WARNING_informative", first.Name, second.Name);
            Assert.Contains("First", warning);
            Assert.Contains("Second", warning);
        }

        [Fact]
        public void ValidityAndCalendarTargetOfAMacro()
        {
            var macro = Add("Checked");
            var validator = new ActionValidator();
            // An empty action list is valid and produces no message.
            Assert.True(validator.Validate(macro.Actions, out var message));
            Assert.Null(message);

            var changes = 0;
            // Only IsValid notifications are counted, so other property changes raised by
            // AddAction don't change the total.
            macro.PropertyChanged += (s, e) => changes += e.PropertyName == nameof(macro.IsValid) ? 1 : 0;
            // A MacroAction whose ID matches no macro in the collection makes the macro invalid,
            // and it raises IsValid exactly once.
            macro.AddAction(new MacroAction { Name = "Gone" });
            Assert.Equal(1, changes);
            Assert.False(macro.IsValid);
            Assert.False(validator.Validate(macro.Actions, out message));
            // The validator's message names the failing action.
            Assert.Contains("Gone", message);

            var added = 0;
            // A Reset or Remove event has null NewItems and counts as zero; only added items are
            // summed.
            DataVault.Calendar.CollectionChanged += (s, e) => added += e.NewItems?.Count ?? 0;
            DataVault.Calendar.AddEvent(new Event { Name = "Service", StartDate = DateTime.Now.AddDays(1), TargetMacro = macro });
            Assert.Equal(1, added);
            // Calendar entries are groups; the event is found through its Main entry's
            // TargetMacro, matched by ID.
            Assert.Contains(DataVault.Calendar, g => g.Main.TargetMacro?.ID == macro.ID);
        }
    }
}
