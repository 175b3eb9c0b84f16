using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Pro.DO.Triggering;
using Pro.Localization;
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
using ProPresenter.DO.Label;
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
    /// <summary>
    /// The actions menu as CustomSlideMenuVM builds it (its interactor adds to the presentation's selected slides)
    /// and as MacroCollectionVM builds it, the drop operation as MainLayoutVM builds it for the slide list (with the
    /// presentation action provider in place of the media one of issue 10), and the triggering of a slide.
    /// </summary>
    public class ActionsTests
    {
        private readonly CoreManager _manager = new CoreManager(new ProCoreInstance(null));
        private readonly CustomPresentation _presentation = new CustomPresentation();
        private readonly List<ActionBase> _edited = new List<ActionBase>();

        public ActionsTests()
        {
            CommonPaths.ChangeBaseFolder(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pp-actions-" + Guid.NewGuid())).FullName);
            LocalizedStrings.Load(Path.Combine(AppContext.BaseDirectory, "resources", "Localizations"), CultureInfo.InvariantCulture, out _);
            Enumerable.Range(0, 3).ToList().ForEach(_ => _presentation.AddCue());
        }

        private IList<SlideCue> Cues => _presentation.DefaultArrangement.ArrangedCues.Select(a => a.Source).ToList();

        /// <summary>The actions menu of the first two slides, as CustomSlideMenuVM makes it.</summary>
        private ActionsMenuVM SlideMenu()
        {
            var selected = new ObservableCollection<ArrangedCue>(_presentation.DefaultArrangement.ArrangedCues.Take(2));
            var vm = new ActionsMenuVM(_manager.OutputConfiguration.AudienceLooks, new DeviceCollection { new Device { Type = DeviceType.MIDIInput } },
                new Interactor(a => _presentation.AddSlideAction(selected.Select(s => s.Source), a, selected[0])),
                new PresentationMediaStrategy(selected) { SelectedPresentation = _presentation });
            vm.SelectedItem = selected[0].Source;
            selected.ToList().ForEach(s => vm.SelectedItems.Add(s.Source));
            vm.ShowActionDialog += (a, i, s) => _edited.Add(a);
            return vm;
        }

        private static MediaAction Media(string file, TriggerLayer layer = TriggerLayer.Background) => new MediaAction(MediaHelper.CreateMedia(file)) { TriggerLayer = layer };

        [Fact]
        public void AddsEachKindFromTheMenuWhereTheItemCanTakeIt()
        {
            var timer = new TimerData(new Countdown { Name = "T" });
            DataVault.TimerDocument.Timers.Add(timer);
            var look = new AudienceLook { Name = "Look" };
            _manager.OutputConfiguration.AudienceLooks.Add(look);
            var prop = DataVault.PropsPresentation.AddCue();
            OutputVault.AvailableAudioInputs.Add(new AudioInput { Name = "Mic" });
            OutputVault.AvailableLiveVideoInputs.Add(new LiveVideoInput { Name = "Cam" });
            var macro = DataVault.Macros.AddMacro();
            var vm = SlideMenu();

            vm.AddClearActionCommand.Invoke(ClearType.Audio);
            vm.AddAudienceLookCommand.Invoke(look);
            vm.AddStageLayoutActionCommand.Invoke();
            vm.AddSlideDestinationActionCommand.Invoke(SlideDestinationType.AnnouncementLayer);
            vm.AddTimerActionCommand.Invoke(timer);
            vm.AddMessageActionCommand.Invoke(DataVault.Messages.AddNewMessage("M", false));
            vm.AddPropActionCommand.Invoke(DataVault.PropsPresentation.DefaultArrangement.ArrangedCues.First(a => a.Source == prop));
            vm.AddMediaPlaylistActionCommand.Invoke();
            vm.AddAudioPlaylistActionCommand.Invoke();
            vm.AddMIDIActionCommand.Invoke(new MIDICommand { Kind = "NoteOn", Note = 60 });
            vm.AddAudioInputActionCommand.Invoke();
            vm.AddVideoInputActionCommand.Invoke();
            vm.AddMacroActionCommand.Invoke(macro);
            vm.AddClearGroupActionCommand.Invoke(DataVault.ClearGroups.AddClearGroup());

            var kinds = new[] { ActionType.Clear, ActionType.AudioLook, ActionType.StageLayout, ActionType.SlideDestination, ActionType.Timer, ActionType.Message, ActionType.Prop,
                ActionType.Playlist, ActionType.Playlist, ActionType.Communication, ActionType.AudioInput, ActionType.Media, ActionType.Macro, ActionType.ClearGroup };
            Assert.All(Cues.Take(2), c => Assert.Equal(kinds, c.Actions.Select(a => a.ActionType)));
            Assert.Empty(Cues[2].Actions);
            Assert.Equal(9, _edited.Count);
            Assert.All(_edited, a => Assert.Contains(a, Cues[0].Actions));
            Assert.Equal("Cam", Cues[0].Actions.OfType<MediaAction>().Single().LiveVideo.Name);

            // Refused where the item can't take it.
            Assert.False(vm.AddClearActionCommand.CanExecute(ClearType.Audio));
            Assert.True(vm.AddClearActionCommand.CanExecute(ClearType.Messages));
            Assert.False(vm.AddPlaylistActionCommand.CanExecute(null));
            Assert.Null(_presentation.AddSlideAction(new[] { Cues[2] }, Cues[0].ToAction(), null));
            Assert.Empty(Cues[2].Actions);

            // As MacroCollectionVM makes it: a macro can't call itself, nor take a slide destination.
            var other = DataVault.Macros.AddMacro();
            var macros = new ActionsMenuVM(_manager.OutputConfiguration.AudienceLooks, new DeviceCollection(), new Interactor(a => { macro.AddAction(a); return a; }));
            macros.SelectedItem = macro;
            macros.SelectedItems.Add(macro);
            Assert.False(macros.AddMacroActionCommand.CanExecute(macro));
            Assert.False(macros.AddSlideDestinationActionCommand.CanExecute(SlideDestinationType.Presentation));
            macros.AddMacroActionCommand.Invoke(macro);
            macros.AddMacroActionCommand.Invoke(other);
            Assert.Equal(other.ID, ((MacroAction)Assert.Single(macro.Actions)).MacroID);
        }

        [Fact]
        public void EditsAssignsAndRemovesActions()
        {
            var first = new TimerData(new Countdown { Name = "First" });
            var second = new TimerData(new Countdown { Name = "Second" });
            DataVault.TimerDocument.Timers.Add(first);
            DataVault.TimerDocument.Timers.Add(second);
            var vm = SlideMenu();
            vm.AddClearActionCommand.Invoke(ClearType.Audio);
            vm.AddClearActionCommand.Invoke(ClearType.Messages);
            vm.AddTimerActionCommand.Invoke(first);
            _presentation.AddSlideAction(Cues.Take(2), Media("/media/a.jpg"));

            var timerAction = (TimerAction)_edited.Single();
            vm.AssignActionDataCommand.Invoke(new ActionDataParameter { Action = timerAction, Data = second });
            Assert.Equal(second.ID, timerAction.TimerID);
            Assert.Equal("Second", timerAction.Name);
            Assert.Equal(2, _edited.Count);

            vm.RemoveActionTypeCommand.Invoke(ActionType.Clear);
            Assert.All(Cues.Take(2), c => Assert.Equal(new[] { ActionType.Timer, ActionType.Media }, c.Actions.Select(a => a.ActionType)));
            vm.RemoveMediaTypeCommand.Invoke(MediaType.Image);
            Assert.All(Cues.Take(2), c => Assert.IsType<TimerAction>(Assert.Single(c.Actions)));
            vm.RemoveActionCommand.Invoke(timerAction);
            Assert.Empty(Cues[0].Actions);
            Assert.Single(Cues[1].Actions);
            vm.RemoveAllActionsCommand.Invoke();
            Assert.All(Cues, c => Assert.Empty(c.Actions));
        }

        [Fact]
        public void MediaBehaviourAndConversionToASlideElement()
        {
            var vm = SlideMenu();
            _presentation.AddSlideAction(Cues.Take(2), Media("/media/a.jpg"));
            Assert.Equal(new[] { "/media/a.jpg" }, _presentation.FindMedia().Select(m => m.Path));

            vm.ChangeMediaCueBehaviorCommand.Invoke(TriggerLayer.Foreground);
            Assert.Equal(TriggerLayer.Foreground, vm.MediaTriggerLayer);
            Assert.All(Cues.Take(2), c => Assert.Equal(TriggerLayer.Foreground, c.Actions.OfType<MediaAction>().Single().TriggerLayer));

            Assert.True(vm.CanConvertMediaToSlideElement);
            vm.ConvertMediaCueCommand.Invoke();
            Assert.All(Cues.Take(2), c =>
            {
                Assert.Empty(c.Actions);
                var shape = (RectangleShape)Assert.Single(((CustomSlide)c.SlideAction.Slide).Elements);
                Assert.Equal("/media/a.jpg", ((MediaFill)shape.Fill).Media.Path);
            });
            _presentation.UndoStack.Undo();
            Assert.Single(Cues[1].Actions);
            Assert.Empty(((CustomSlide)Cues[1].SlideAction.Slide).Elements);
        }

        [Fact]
        public void DropMakesSlidesInOrderOutsideAndAddsOntoASlide()
        {
            var (first, last) = (Cues[0], Cues[2]);
            _presentation.RemoveCues(new[] { Cues[1] });
            var document = new DocumentCue(_presentation);
            var provider = new PresentationActionRepositoryProvider();
            var drop = new ActionDropOperation(new MediaActionHandler(provider, new PresentationActionRepositoryGroupStrategy(new[] { new GroupLabel("SONGS") })),
                new PlaylistActionHandler(provider), new ActionHandler(provider));
            var files = new[] { "Songs/b.jpg", "Songs/a.mp3", "Photos/c.png", "Photos/notes.txt" }.Select(f => new FileInfo(Path.Combine(CommonPaths.Base, f))).ToArray();

            drop.Execute(files, document, first, false, true);
            // The presentation provider makes one slide of a group's files, with one media of each kind.
            var media = Cues.Select(c => string.Join(",", c.Actions.OfType<MediaAction>().Select(m => m.Media.Name))).ToArray();
            Assert.Equal(new[] { "", "b,a", "c", "" }, media);
            Assert.Same(last, Cues[3]);
            Assert.Equal(new[] { "SONGS", "Photos" }, _presentation.ArrangementGroups.Skip(1).Take(2).Select(g => g.Name));

            drop.Execute(new[] { ClearType.Audio.ToAction(), last.ToAction() }, document, first, false, false, out var placement);
            Assert.Same(first, placement);
            Assert.IsType<ClearAction>(Assert.Single(first.Actions));
            drop.Execute(new[] { DataVault.VisualPlaylistCollection.CreatePlaylist() }, document, last, false, false);
            Assert.IsType<PlaylistAction>(Assert.Single(last.Actions));
            drop.Execute(new[] { ActionFactory.ConstructAction(ActionType.Message) }, document, null, false, true);
            Assert.IsType<MessageAction>(Assert.Single(Cues.Last().Actions));
            drop.Execute(new[] { new MediaCue(Media("/media/d.mp4")) }, document, null, false, true);
            Assert.Equal("d", ((MediaAction)Assert.Single(Cues.Last().Actions)).Media.Name);
            Assert.Equal(6, Cues.Count);
        }

        [Fact]
        public void ATriggeredSlideRunsItsActions()
        {
            var prop = DataVault.PropsPresentation.AddCue();
            var propAction = DataVault.PropsPresentation.DefaultArrangement.ArrangedCues.First(a => a.Source == prop).ToAction();
            var input = new AudioInput { Name = "Mic" };
            var slide = _presentation.DefaultArrangement.ArrangedCues[0];
            new ActionBase[] { Media("/media/a.jpg", TriggerLayer.Foreground), propAction, input.ToAction(), ClearType.Messages.ToAction(),
                SlideDestinationType.AnnouncementLayer.ToProtoSlideTarget().ToAction() }.ToList().ForEach(slide.Source.AddAction);
            _manager.ProCore.SetLayerContent(ProLayerIndex.Messages, "message");
            var service = new TriggerService(_manager, TriggerSource.UI);

            service.TriggerSlide(slide, new SlideTriggerOptions(true, false, _presentation), 0);
            Assert.Null(_manager.ProCore.GetLayerContent(ProLayerIndex.Video));

            service.TriggerSlide(slide, new SlideTriggerOptions(false, false, _presentation), 0);
            Assert.Equal("/media/a.jpg", ((MediaBase)_manager.ProCore.GetLayerContent(ProLayerIndex.Video)).Path);
            Assert.Contains(_manager.ActiveProps, a => a.Source == prop);
            Assert.Contains(input.ID, _manager.ProCore.ActiveAudioInputs);
            Assert.Null(_manager.ProCore.GetLayerContent(ProLayerIndex.Messages));
            Assert.Same(slide.Source, _manager.ProCore.GetLayerContent(ProLayerIndex.Audio));
            Assert.Same(slide, _manager.ActiveSlides[OutputDestination.Announcements]);
        }

        private class Interactor : IAddActionInteractor
        {
            private readonly Func<ActionBase, ActionBase> _execute;

            public Interactor(Func<ActionBase, ActionBase> execute) => _execute = execute;

            public ActionBase Execute(ActionBase action) => _execute(action);
        }
    }
}
