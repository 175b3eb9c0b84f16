/*
 * Tests the actions menu, the action dialog, action drops and slide triggering against a real
 * CoreManager and a CustomPresentation of three slides. xUnit makes a new instance for each test,
 * so the constructor gives each test its own temporary base folder and document. SlideMenu builds
 * the menu over the first two slides and records every action it asks the dialog to show in
 * _edited; it also sets _media, so it must run before _media is used. Assertions read slides
 * through Cues, or read back the saved presentation and macro files, so they check both memory and
 * disk.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Pro.DO.Triggering;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs.Communication;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Audio;
using ProPresenter.DO.Communication;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Looks;
using ProPresenter.DO.Macros;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;
using ProPresenter.DO.Timer;
using ProPresenter.UI.ActionsMenu;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    public class ActionsTests
    {
        /// <summary>
        /// Holds the audience looks that the menu offers, and is what TriggerService runs against
        /// in ATriggeredSlideRunsItsActions.
        /// </summary>
        private readonly CoreManager _manager = new CoreManager(new ProCoreInstance(null));
        private readonly CustomPresentation _doc = new CustomPresentation();
        /// <summary>
        /// Each action passed to the menu's ShowActionDialog, in the order raised; tests check both
        /// the count and the positions.
        /// </summary>
        private readonly List<ActionBase> _edited = new List<ActionBase>();
        /// <summary>
        /// Set only inside SlideMenu, so it stays null until a test has called SlideMenu.
        /// </summary>
        private PresentationMediaStrategy _media;

        public ActionsTests()
        {
            // A fresh Guid names the folder, so tests never share files; CommonPaths.Base then
            // points here, which is where MediaBehaviourAndConversion writes its image.
            CommonPaths.ChangeBaseFolder(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "a" + Guid.NewGuid())).FullName);
            // Three slides: SlideMenu selects the first two, and the third stays unselected to
            // show that actions reach only the selection.
            Enumerable.Range(0, 3).ToList().ForEach(_ => _doc.AddCue());
        }

        /// <summary>
        /// Rebuilt on each read, in arranged order, so indices shift after removals and drops: once
        /// DropOutsideMakesSlidesInOrderAndOntoOneAdds removes the middle slide, Cues[1] is the
        /// first slide made by its drop.
        /// </summary>
        private IList<SlideCue> Cues => _doc.DefaultArrangement.ArrangedCues.Select(a => a.Source).ToList();

        // The actions menu of the first two slides, as CustomSlideMenuVM makes it, with a MIDI device made as the preferences make it.
        private ActionsMenuVM SlideMenu()
        {
            // The menu's selection; selected[0] is also the item passed to AddSlideAction.
            var selected = new ObservableCollection<ArrangedCue>(_doc.DefaultArrangement.ArrangedCues.Take(2));
            var devices = new DeviceCollection();
            // Emptied first, so the collection holds only the MIDI device added next.
            devices.Clear();
            devices.AddMIDIDevice();
            // The interactor adds each action to every selected slide and returns AddSlideAction's
            // result.
            var vm = new ActionsMenuVM(_manager.OutputConfiguration.AudienceLooks, devices,
                new Interactor(a => _doc.AddSlideAction(selected.Select(s => s.Source), a, selected[0])),
                _media = new PresentationMediaStrategy(selected) { SelectedPresentation = _doc });
            vm.SelectedItem = selected[0].Source;
            selected.ToList().ForEach(s => vm.SelectedItems.Add(s.Source));
            // Records each action the menu would open in the dialog.
            vm.ShowActionDialog += (a, i, s) => _edited.Add(a);
            return vm;
        }

        // As MainLayoutVM builds it for PresentationVM.
        private static ActionDropOperation SlideDrop()
        {
            var provider = new PresentationActionRepositoryProvider();
            return new ActionDropOperation(new MediaActionHandler(new PresentationMediaActionRepositoryProvider(), new PresentationActionRepositoryGroupStrategy(DataVault.GroupLabels)),
                new PlaylistActionHandler(provider), new ActionHandler(provider));
        }

        /// <summary>
        /// Without a layer, the action gets default(TriggerLayer).
        /// </summary>
        private static MediaAction Media(string file, TriggerLayer layer = default) => new MediaAction(MediaHelper.CreateMedia(file)) { TriggerLayer = layer };

        [Fact]
        public void AddsEachKindWhereTheItemCanTakeIt()
        {
            // Each kind needs something to point at: a look, a prop slide, an audio input, a video
            // input and a macro are created before the menu is built.
            _manager.OutputConfiguration.AudienceLooks.Add(new AudienceLook());
            DataVault.PropsPresentation.AddCue();
            OutputVault.AvailableAudioInputs.Add(new AudioInput());
            OutputVault.AvailableLiveVideoInputs.Add(new LiveVideoInput());
            var macro = DataVault.Macros.AddMacro();
            var vm = SlideMenu();

            vm.AddClearActionCommand.Invoke(ClearType.Audio);
            vm.AddAudienceLookCommand.Invoke();
            vm.AddStageLayoutActionCommand.Invoke();
            vm.AddSlideDestinationActionCommand.Invoke(SlideDestinationType.AnnouncementLayer);
            vm.AddTimerActionCommand.Invoke(new TimerData(new Countdown()));
            vm.AddMessageActionCommand.Invoke(DataVault.Messages.AddNewMessage("", false));
            vm.AddPropActionCommand.Invoke(DataVault.PropsPresentation.DefaultArrangement.ArrangedCues.Last());
            vm.AddMediaPlaylistActionCommand.Invoke();
            vm.AddAudioPlaylistActionCommand.Invoke();
            vm.AddMIDIActionCommand.Invoke(new MIDICommand());
            vm.AddAudioInputActionCommand.Invoke();
            vm.AddVideoInputActionCommand.Invoke();
            vm.AddMacroActionCommand.Invoke(macro);
            vm.AddClearGroupActionCommand.Invoke(DataVault.ClearGroups.AddClearGroup());

            // Fourteen commands give fourteen names in command order: the media and audio playlist
            // commands both give Playlist, the MIDI command gives Communication, and the video
            // input command gives Media.
            var kinds = "Clear AudioLook StageLayout SlideDestination Timer Message Prop Playlist Playlist Communication AudioInput Media Macro ClearGroup";
            Assert.All(Cues.Take(2), c => Assert.Equal(kinds, string.Join(" ", c.Actions.Select(a => a.ActionType))));
            // Only 9 of the 14 additions raised ShowActionDialog; the others were added without
            // opening the dialog.
            Assert.Equal(9, _edited.Count);

            // Once the slides hold a Clear action for Audio, adding it again is refused, and the
            // playlist command cannot run with a null parameter.
            Assert.False(vm.AddClearActionCommand.CanExecute(ClearType.Audio));
            Assert.False(vm.AddPlaylistActionCommand.CanExecute(null));
            // AddSlideAction answers null when handed the third slide, a slide action and no item.
            Assert.Null(_doc.AddSlideAction(new[] { Cues[2] }, Cues[0].ToAction(), null));

            // As MacroCollectionVM makes it: a macro can't call itself.
            var other = DataVault.Macros.AddMacro();
            // A macro menu has no looks or devices, and its interactor adds each action to the
            // macro.
            var macros = new ActionsMenuVM(null, null, new Interactor(a => { macro.AddAction(a); return a; })) { SelectedItem = macro, SelectedItems = { macro } };
            Assert.False(macros.AddMacroActionCommand.CanExecute(macro));
            macros.AddMacroActionCommand.Invoke(other);
            // The macro gains exactly one action, which calls the other macro.
            Assert.Equal(other.ID, ((MacroAction)Assert.Single(macro.Actions)).MacroID);
        }

        [Fact]
        public void EditsAssignsAndRemovesActions()
        {
            var second = new TimerData(new Countdown());
            var vm = SlideMenu();
            vm.AddClearActionCommand.Invoke(ClearType.Audio);
            vm.AddTimerActionCommand.Invoke(new TimerData(new Countdown()));
            // Added directly rather than through the menu, so it raises no dialog; the Clear
            // action raised none either, which leaves the timer as the only entry in _edited.
            _doc.AddSlideAction(Cues.Take(2), Media("/m/a.jpg"));

            var timer = (TimerAction)_edited.Single();
            vm.AssignActionDataCommand.Invoke(new ActionDataParameter { Action = timer, Data = second });
            Assert.Equal(second.ID, timer.TimerID);
            // Assigning data shows the same action in the dialog again, as _edited[1].
            Assert.Same(timer, _edited[1]);

            // Removing by kind, then by media type, then a single instance, then everything; each
            // step is checked on both selected slides.
            vm.RemoveActionTypeCommand.Invoke(ActionType.Clear);
            Assert.All(Cues.Take(2), c => Assert.Equal(new[] { ActionType.Timer, ActionType.Media }, c.Actions.Select(a => a.ActionType)));
            vm.RemoveMediaTypeCommand.Invoke(MediaType.Image);
            Assert.All(Cues.Take(2), c => Assert.IsType<TimerAction>(Assert.Single(c.Actions)));
            vm.RemoveActionCommand.Invoke(timer);
            // Removing the timer instance empties the first slide, but the second slide keeps a
            // timer action.
            Assert.Empty(Cues[0].Actions);
            Assert.Single(Cues[1].Actions);
            vm.RemoveAllActionsCommand.Invoke();
            Assert.All(Cues, c => Assert.Empty(c.Actions));
        }

        [Fact]
        public void TheActionDialogPointsTheActionAtItsDataOrRemovesIt()
        {
            // Named timers, so the dialog's Choices can be matched by name.
            var (a, b) = (new TimerData(new Countdown { Name = "A" }), new TimerData(new Countdown { Name = "B" }));
            new[] { a, b }.ToList().ForEach(DataVault.TimerDocument.Timers.Add);
            var input = new LiveVideoInput { Name = "Cam" };
            OutputVault.AvailableLiveVideoInputs.Add(input);
            LiveVideoInput opened = null;
            // As MainLayoutVM builds it and shows it on the menu's ShowActionDialog (beneath the popup).
            var dialog = new ActionDialogVM(new ActionDialogContentProvider(new ActionDialogService(new DeviceCollection(), i => opened = i)));
            var vm = SlideMenu();
            vm.ShowActionDialog += dialog.Edit;

            vm.AddTimerActionCommand.Invoke(a);
            Assert.True(dialog.IsOpen);
            Assert.Contains(new KeyValuePair<string, object>("B", b), dialog.Choices);
            dialog.AssignDataCommand.Invoke(b);
            Assert.All(Cues.Take(2), c => Assert.Equal(b.ID, ((TimerAction)Assert.Single(c.Actions)).TimerID));
            // Removing from the dialog clears the action from every slide and closes the dialog.
            dialog.RemoveActionCommand.Invoke();
            Assert.All(Cues, c => Assert.Empty(c.Actions));
            Assert.False(dialog.IsOpen);

            var live = input.ToAction();
            Cues[0].AddAction(live);
            vm.EditActionCommand.Invoke(live);
            dialog.OpenLiveVideoSetupCommand.Invoke();
            Assert.Same(input, opened);

            var look = new AudienceLook { Name = "Look" };
            _manager.OutputConfiguration.AudienceLooks.Add(look);
            vm.AddAudienceLookCommand.Invoke(look);
            Assert.Contains(new KeyValuePair<string, object>("Look", look), dialog.Choices);
        }

        [Fact]
        public void DataEditsAreSavedWithTheSlideOrMacroAndUndone()
        {
            var (a, b) = (new TimerData(new Countdown()), new TimerData(new Countdown()));
            // Putting the document in a library gives it the SourceFile that Saved reads.
            new Library("L").Add(_doc);
            var vm = SlideMenu();
            vm.AddTimerActionCommand.Invoke(a);
            var timer = (TimerAction)_edited.Single();
            // Reads the presentation back from disk and returns the single action of type T on the
            // first saved slide.
            T Saved<T>() => PresentationFile.Read(_doc.SourceFile.Path).ArrangementGroups.SelectMany(g => g.Cues).First().Actions.OfType<T>().Single();

            vm.AssignActionDataCommand.Invoke(new ActionDataParameter { Action = timer, Data = b });
            Assert.Equal(b.ID, Saved<TimerAction>().TimerID);
            // One undo step restores the earlier timer both in memory and in the saved file.
            timer.UndoStack.Undo(); // As the menu's Undo while the action is edited.
            Assert.Equal((a.ID, a.ID), (timer.TimerID, Saved<TimerAction>().TimerID));

            // In the action editor as MainLayoutVM builds it: a MIDI command changed in place, and a macro's action.
            var dialog = new ActionDialogVM(new ActionDialogContentProvider(new ActionDialogService(null, null)));
            var midi = new CommunicationAction { Command = new MIDICommand() };
            Cues[0].AddAction(midi);
            // The note is changed on the command itself; closing the dialog is what the next
            // assertion finds saved.
            dialog.Edit(midi, Cues[0], null);
            midi.Command.Note = 61;
            dialog.IsOpen = false;
            Assert.Equal(61, Saved<CommunicationAction>().Command.Note);

            var macro = DataVault.Macros.AddMacro();
            var macros = new ActionsMenuVM(null, null, new Interactor(x => { macro.AddAction(x); return x; })) { SelectedItem = macro, SelectedItems = { macro } };
            macros.ShowActionDialog += dialog.Edit;
            macros.AddTimerActionCommand.Invoke(a);
            dialog.AssignDataCommand.Invoke(b);
            // The macro file is loaded again, so this checks the saved macro, not the one in
            // memory.
            Assert.Equal(b.ID, ((TimerAction)MacroCollection.Load(DataVault.Macros.FilePath).Single(m => m.ID == macro.ID).Actions.Single()).TimerID);

            // Changed in place, then pointed at a device: both are undone.
            dialog.Edit(midi, Cues[0], null);
            midi.Command.Note = 62;
            dialog.AssignDataCommand.Invoke(new Device { Name = "Out" });
            // Two undo steps: the first reverses the device assignment, the second reverses the
            // note change, which brings the note back from 62 to 61.
            midi.UndoStack.Undo();
            midi.UndoStack.Undo();
            Assert.Equal(61, midi.Command.Note);
        }

        [Fact]
        public void ThePalettesKindsDropOnSlidesAndMacros()
        {
            // As ActionPaletteWindow drags them; PresentationVM and MacroCollectionVM make each kind with ActionFactory.
            var kinds = new[] { ActionType.Clear, ActionType.ClearGroup, ActionType.StageLayout, ActionType.SlideDestination, ActionType.Timer, ActionType.Message,
                ActionType.Prop, ActionType.Playlist, ActionType.Communication, ActionType.AudioLook, ActionType.AudioInput, ActionType.Macro };
            var drop = SlideDrop();
            // Dropped onto the first slide; the out parameter returns the slide that received the
            // actions.
            drop.Execute(kinds.Select(k => ActionFactory.ConstructAction(k, null)).ToList(), new DocumentCue(_doc), Cues[0], false, false, out var slide);
            Assert.Equal(kinds, Cues[0].Actions.Select(a => a.ActionType));
            Assert.Same(Cues[0], slide);

            var macros = new MacroActionRepositoryProvider();
            drop = new ActionDropOperation(new MediaActionHandler(new MacroMediaActionRepositoryProvider(), null), new PlaylistActionHandler(macros), new ActionHandler(macros));
            var macro = DataVault.Macros.AddMacro();
            var action = drop.Execute(kinds.Select(k => ActionFactory.ConstructAction(k)), DataVault.Macros, macro, false, false, out _);
            // The macro takes every kind except SlideDestination, and keeps the order of the rest.
            Assert.Equal(kinds.Where(k => k != ActionType.SlideDestination), macro.Actions.Select(a => a.ActionType));
            // The editor opens on the dropped action itself.
            Assert.Same(macro.Actions.Last(), action);
        }

        [Fact]
        public void MediaBehaviourAndConversion()
        {
            var vm = SlideMenu();
            var file = Path.Combine(CommonPaths.Base, "a.jpg");
            // An empty file is enough, because only a media action is made from it.
            File.WriteAllText(file, "");
            _media.AddMediaAction(file); // The menu's media item, past the dialog.
            Assert.Single(_doc.FindMedia());

            vm.ChangeMediaCueBehaviorCommand.Invoke(TriggerLayer.Foreground);
            Assert.Equal(TriggerLayer.Foreground, vm.MediaTriggerLayer);
            // The behaviour change is one undo step on the presentation; undoing it puts the
            // second slide back to Background.
            _doc.UndoStack.Undo(); // A step of the presentation's undo stack, on which it is saved.
            Assert.Equal(TriggerLayer.Background, Cues[1].Actions.OfType<MediaAction>().Single().TriggerLayer);

            vm.ConvertMediaCueCommand.Invoke();
            // Converting replaces each selected slide's media with a single rectangle element that
            // has a MediaFill.
            Assert.All(Cues.Take(2), c => Assert.IsType<MediaFill>(((RectangleShape)Assert.Single(((CustomSlide)c.SlideAction.Slide).Elements)).Fill));
        }

        [Fact]
        public void DropOutsideMakesSlidesInOrderAndOntoOneAdds()
        {
            var (first, last) = (Cues[0], Cues[2]);
            // Leaves two slides, first and last, so the new slides are easy to tell apart.
            _doc.RemoveCues(new[] { Cues[1] });
            var document = new DocumentCue(_doc);
            var drop = SlideDrop();
            var files = new[] { "Songs/b.jpg", "Songs/a.mp3", "Photos/c.png", "Photos/notes.txt" }.Select(f => new FileInfo(Path.Combine("/in", f)));

            // Four files make three slides, b and a under Songs and c under Photos, all placed
            // after the first slide; notes.txt adds none, so the document ends with five slides.
            drop.Execute(files, document, first, false, true);
            // A slide per file, named after it, in a group per folder.
            Assert.Equal(new[] { "", "b", "a", "c", "" }, Cues.Select(c => string.Join(",", c.Actions.OfType<MediaAction>().Select(m => m.Media.Name))));
            Assert.Equal("b", Cues[1].SlideAction.Label.Text);
            Assert.Equal(new[] { "Songs", "Photos" }, _doc.ArrangementGroups.Skip(1).Take(2).Select(g => g.Name));
            // Dropped before a slide, the groups keep their order too.
            drop.Execute(files, document, last, true, true);
            // Dropped before the last slide, the three new slides sit at positions 4 to 6, still
            // in folder order, just ahead of the last slide.
            Assert.Equal(new[] { "b", "a", "c", "" }, Cues.Skip(4).Select(c => string.Join(",", c.Actions.OfType<MediaAction>().Select(m => m.Media.Name))));

            // Dropping a Clear action and a slide action onto one slide leaves it with only the
            // ClearAction.
            drop.Execute(new[] { ClearType.Audio.ToAction(), last.ToAction() }, document, first, false, false);
            Assert.IsType<ClearAction>(Assert.Single(first.Actions));
            drop.Execute(new[] { DataVault.VisualPlaylistCollection.CreatePlaylist() }, document, last, false, false);
            Assert.IsType<PlaylistAction>(Assert.Single(last.Actions));
        }

        [Fact]
        public void ATriggeredSlideRunsItsActions()
        {
            var prop = DataVault.PropsPresentation.AddCue();
            var propAction = DataVault.PropsPresentation.DefaultArrangement.ArrangedCues.Last().ToAction();
            var input = new AudioInput();
            var slide = _doc.DefaultArrangement.ArrangedCues[0];
            // A foreground media action, a prop, an audio input and an announcement destination
            // are placed on the first slide.
            new[] { Media("/m/a.jpg", TriggerLayer.Foreground), propAction, input.ToAction(), SlideDestinationType.AnnouncementLayer.ToProtoSlideTarget().ToAction() }
                .ToList().ForEach(slide.Source.AddAction);

            new TriggerService(_manager, TriggerSource.UI).TriggerSlide(slide, new SlideTriggerOptions(false, false, _doc), 0);
            // Each following assertion checks one of the four actions: the video layer shows the
            // media, the prop is active, the audio input is live, and the slide plays on the audio
            // layer and in the announcements destination.
            Assert.Equal("/m/a.jpg", ((MediaBase)_manager.ProCore.GetLayerContent(ProLayerIndex.Video)).Path);
            Assert.Contains(_manager.ActiveProps, a => a.Source == prop);
            Assert.Contains(input.ID, _manager.ProCore.ActiveAudioInputs);
            Assert.Same(slide.Source, _manager.ProCore.GetLayerContent(ProLayerIndex.Audio));
            Assert.Same(slide, _manager.ActiveSlides[OutputDestination.Announcements]);
        }

        /// <summary>
        /// Turns a lambda into IAddActionInteractor; Execute returns whatever the lambda returns.
        /// </summary>
        private record Interactor(Func<ActionBase, ActionBase> Add) : IAddActionInteractor
        {
            public ActionBase Execute(ActionBase action) => Add(action);
        }
    }
}
