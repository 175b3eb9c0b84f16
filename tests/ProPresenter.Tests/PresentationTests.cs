using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Pro.Common.Components.Reversibility;
using Pro.Common.Mathematics;
using Pro.DO.Transitions;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Label;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Themes;
using ProPresenter.DO.Transitions;
using ProPresenter.UI;
using ProPresenter.UI.ViewModels;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    // The slide menu and quick edit, built as PresentationVM and MainLayoutVM build them.
    public class PresentationTests : IDisposable
    {
        private readonly CustomPresentation _doc = new CustomPresentation();
        private readonly ObservableCollection<ArrangedCue> _selected = new ObservableCollection<ArrangedCue>();
        private readonly CustomSlideMenuVM _menu;

        public PresentationTests()
        {
            // Created up front under a fresh name, so each test saves under a folder of its own.
            CommonPaths.ChangeBaseFolder(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pres" + Guid.NewGuid())).FullName);
            var manager = new CoreManager(new ProCoreInstance(null));
            _menu = new CustomSlideMenuVM(new ssAPIOutput(manager), null, _selected, null) { QuickEditVM = new QuickEditVM() };
            // Every test starts with three slides, at indexes 0 to 2.
            for (var i = 0; i < 3; i++)
            {
                _doc.AddCue();
            }
        }

        /// <summary>
        /// The presenter is static and set by the hotkey test; left in place it would answer
        /// dialogs in later tests.
        /// </summary>
        public void Dispose() => MessageDialogService.Presenter = null;

        /// <summary>
        /// Read afresh on each access, so indexes follow the adds, moves and removals a test makes.
        /// </summary>
        private ArrangedCue[] Cues => _doc.DefaultArrangement.ArrangedCues.ToArray();

        private void Select(params int[] indexes)
        {
            _selected.Clear();
            indexes.ToList().ForEach(i => _selected.Add(Cues[i]));
            // indexes must not be empty; the first index given becomes the menu's selected slide.
            _menu.SelectedSlide = Cues[indexes[0]];
        }

        [Fact]
        public void SlideLabelsAreAssignedAndMadeNew()
        {
            Select(0, 1);
            // The label goes to every selected slide, not only the selected one at index 0.
            _menu.AssignSlideLabelCommand.Execute(new ActionLabel("Verse"));
            Assert.Equal("Verse", Cues[1].Source.Label.Text);
            // A label name not yet known is added to DataVault.SlideLabels and applied to the
            // selection.
            new SlideLabelInteractor(new MultiTargetSlideLabelContext(_selected, _menu.SelectedSlide)).Apply("Chorus", "#FFFF0000");
            Assert.Contains(DataVault.SlideLabels, l => l.Text == "Chorus");
            Assert.Equal("Chorus", Cues[0].Source.Label.Text);
        }

        [Fact]
        public void GroupLabelsGroupAndUngroup()
        {
            Select(1);
            // Labelling the middle slide splits the arrangement into three groups: unnamed,
            // Bridge, unnamed.
            _menu.AssignGroupLabelCommand.Execute(new GroupLabel("Bridge"));
            Assert.Equal(new[] { "", "Bridge", "" }, _doc.ArrangementGroups.Select(g => g.Name));
            new GroupLabelInteractor(new GroupLabelContext(new[] { Cues[2] }, Cues[2])).Apply("End", "#FF00FF00");
            Assert.Equal("End", _doc.ArrangementGroups.Last().Label.Text);
            _menu.SelectedCue = null;
            // Ungrouping folds all groups into one and keeps all three slides.
            _doc.UngroupCues(Cues, null);
            Assert.Single(_doc.ArrangementGroups);
            Assert.Equal(3, Cues.Length);
        }

        [Fact]
        public void EnableDisableAndUndo()
        {
            Select(0, 2);
            _menu.ToggleEnabledCommand.Execute(null);
            Assert.False(Cues[2].Source.IsEnabled);
            // With a disabled slide in the selection the header offers Enable.
            Assert.Equal(Pro.Localization.LocalizedStrings.Get("PRESENTATION_CONTEXT_MENU_ENABLE_title"), _menu.ToggleEnabledHeader);
            // One undo re-enables the selection.
            _doc.UndoStack.Undo();
            Assert.True(Cues[2].IsEnabled);
        }

        [Fact]
        public void TransitionTimerTemplateAndEdit()
        {
            Select(0, 1);
            var fade = new TransitionParameters("Dissolve", 1.5);
            _menu.SelectedTransition = fade;
            // Checked on the second selected slide: the transition is set on the whole selection.
            Assert.Same(fade, Cues[1].Source.SlideAction.Slide.SelectedTransition);
            _doc.AddGoToNextTimer(_selected.Select(s => s.Source), Pro.Common.Time.TimeSlice.FromSeconds(3), true);
            Assert.True(_menu.HasGotoNextAction);
            _menu.RemoveGotoNextTimerCommand.Execute(null);
            // Removing the timer clears it on every slide.
            Assert.All(Cues, c => Assert.Null(c.Source.GotoNext));
            var template = new TemplateSlide { Size = new Vector2<double>(1920, 1080) };
            template.Elements.Add(new ClosedBezierPath());
            _menu.SelectTemplateCommand.Execute(template);
            Assert.Single(((CustomSlide)Cues[0].Source.SlideAction.Slide).Elements);
            ArrangedCue edited = null;
            _menu.EditCue += (c, p) => edited = c;
            // The cue handed to EditCue is the menu's selected slide.
            _menu.EditSlideCommand.Execute(null);
            Assert.Same(Cues[0], edited);
        }

        [Fact]
        public void HotkeyIsGivenToOneSlideOnly()
        {
            Select(0);
            // Stands in for the dialog: it enters "a" and confirms.
            MessageDialogService.Presenter = r =>
            {
                _menu.HotkeyDialog.Key = "a";
                return DefaultButtons.Ok;
            };
            _menu.ShowHotkeyDialogCommand.Execute(null);
            Select(1);
            // Giving the same key to the second slide takes it from the first, so one slide holds
            // the key at a time.
            _menu.ShowHotkeyDialogCommand.Execute(null);
            Assert.Null(Cues[0].Source.Hotkey);
            Assert.Equal("A", Cues[1].Source.Hotkey.Key);
        }

        [Fact]
        public void QuickEditBreaksTextToNewSlide()
        {
            var prompt = new Prompt();
            var quick = new QuickEditVM(prompt);
            var slide = (CustomSlide)Cues[0].Source.SlideAction.Slide;
            slide.AddElement(new ClosedBezierPath { Text = "Amazing grace" });
            Assert.True(quick.CanEdit(slide));
            // The prompt is shown at the first position given.
            quick.Edit(Cues[0], new Vector2<double>(5, 5), new Vector2<double>(100, 50), new Vector2<double>(100, 50));
            Assert.Equal(new Vector2<double>(5, 5), prompt.Shown);
            quick.TextElements.Single().Text = "Amazing grace how sweet";
            // "Amazing grace" is 13 characters long, so breaking at 13 moves " how sweet", leading
            // space included, to a new slide right after the first.
            quick.BreakToNewSlideCommand.Execute((quick.TextElements.Single(), 13));
            Assert.Equal(4, Cues.Length);
            Assert.Equal(" how sweet", ((CustomSlide)Cues[1].Source.SlideAction.Slide).Elements.OfType<ClosedBezierPath>().Single().Text.AllText);
            // One undo removes the new slide.
            _doc.UndoStack.Undo();
            Assert.Equal(3, Cues.Length);
        }

        [Fact]
        public void TriggeredSlideIsActiveAndReported()
        {
            var manager = new CoreManager(new ProCoreInstance(null));
            ArrangedCue reported = null;
            var cleared = false;
            manager.SlideTriggered += s => reported = s;
            manager.SlideCleared += () => cleared = true;
            new TriggerService(manager).TriggerSlide(Cues[1], new Controller.Triggering.SlideTriggerOptions(false, false, _doc), 0);
            Assert.Same(Cues[1], manager.ActiveSlide);
            // Triggering makes the slide active and raises SlideTriggered with it.
            Assert.Same(Cues[1], reported);
            manager.ClearSlide();
            Assert.True(cleared);
        }

        [Fact]
        public void DeleteAndUndoRestoreSlides()
        {
            var before = Cues.Select(c => c.Source).ToArray();
            _doc.RemoveCues(new[] { before[0], before[2] });
            Assert.Single(Cues);
            _doc.UndoStack.Undo();
            Assert.Equal(before, Cues.Select(c => c.Source));
        }

        [Fact]
        public void NextAndPreviousAtEndsAndAcrossItems()
        {
            var manager = new CoreManager(new ProCoreInstance(null));
            var second = new CustomPresentation();
            second.AddCue();
            second.AddCue();
            var first = new DocumentCue(_doc);
            var other = new DocumentCue(second);
            var hidden = new DocumentCue(new CustomPresentation()) { IsHidden = true };
            var playlist = new ProPresenter.DO.Playlists.Playlist<ProPresenterCue>();
            playlist.Items.Add(first);
            playlist.Items.Add(hidden);
            playlist.Items.Add(other);
            manager.ActiveLibraryPlaylist = playlist;
            manager.ActivePlaylistItem = first;
            // The hidden item is skipped, and the first item has no previous.
            Assert.Same(other, manager.NextPresentation);
            Assert.Null(manager.PreviousPresentation);
            var service = new TriggerService(manager);
            // With no active slide, previous triggers nothing.
            service.TriggerPreviousSlide();
            Assert.Null(manager.ActiveSlide);
            service.TriggerNextSlide();
            Assert.Same(Cues[0], manager.ActiveSlide);
            Cues[1].Source.IsEnabled = false;
            // The disabled second slide is skipped.
            service.TriggerNextSlide();
            Assert.Same(Cues[2], manager.ActiveSlide);
            // Past the last slide, next goes to the first slide of the next shown item and makes
            // that item active.
            service.TriggerNextSlide();
            Assert.Same(second.DefaultArrangement.ArrangedCues[0], manager.ActiveSlide);
            Assert.Same(other, manager.ActivePlaylistItem);
            service.TriggerNextSlide();
            // On the last slide of the last item, next stays put.
            service.TriggerNextSlide();
            Assert.Same(second.DefaultArrangement.ArrangedCues[1], manager.ActiveSlide);
            service.TriggerPreviousSlide();
            // Going back, the hidden item is skipped again and the first item's last slide is
            // reached.
            service.TriggerPreviousSlide();
            Assert.Same(Cues[2], manager.ActiveSlide);
            Assert.Same(first, manager.ActivePlaylistItem);
            // A slide clicked in another item (as PresentationVM triggers it): next goes on from there.
            service.TriggerSlide(second.DefaultArrangement.ArrangedCues[0], new Controller.Triggering.SlideTriggerOptions(true, false, null, null, null, null), 0);
            service.TriggerNextSlide();
            Assert.Same(second.DefaultArrangement.ArrangedCues[1], manager.ActiveSlide);
            var header = new HeaderCue();
            playlist.Items.Add(header);
            // A header's action makes the header the active item.
            manager.TriggerHeaderAction(header.HeaderAction);
            Assert.Same(header, manager.ActivePlaylistItem);
        }

        [Fact]
        public void AddPasteDuplicateAndDragAreEachOneUndo()
        {
            // As PresentationVM: add a template slide after the selection, duplicate (copy, paste after it) in one commit, drag to move or copy.
            var before = Cues.Select(c => c.Source).ToArray();
            var template = new TemplateSlide { Size = new Vector2<double>(1920, 1080), Elements = { new ClosedBezierPath() } };
            // The new slide goes in after the given slide, at index 1, and AddCue returns it.
            Assert.Same(_doc.AddCue(template, new[] { Cues[0] }, null), Cues[1].Source);
            Assert.Single(((CustomSlide)Cues[1].Source.SlideAction.Slide).Elements);
            ClipboardManagerHelper.CopyFromCollection(PresentationHelper.GetSlidesData(new[] { Cues[0] }, _doc.DefaultArrangement));
            // The paste sits inside one commit, so the duplicate is a single undo step; index 0
            // puts the copy after the first slide (3 + 1 + 1 = 5).
            _doc.UndoStack.BeginCommit(UndoActionTypes.Duplicate.ToAction(false));
            ClipboardManagerHelper.PasteIntoCollection<PresentationBase, SlidesCopyData>(_doc, 0);
            _doc.UndoStack.EndCommit(null, null, true);
            Assert.Equal((5, before[0].Name), (Cues.Length, Cues[1].Source.Name));
            // Between them the two drags add one slide (5 to 6) and bring the original before[2]
            // to the front, ahead of before[0].
            _doc.MoveCuesTo(new[] { before[2] }, before[0], true, false, null, false, null);
            _doc.MoveCuesTo(new[] { before[2] }, before[1], false, false, null, true, null);
            Assert.Equal(new[] { before[2], before[0] }, Cues.Take(2).Select(c => c.Source));
            Assert.Equal(6, Cues.Length);
            // Four undos: the add, the duplicate and each drag.
            Enumerable.Range(0, 4).ToList().ForEach(_ => _doc.UndoStack.Undo());
            Assert.Equal(before, Cues.Select(c => c.Source));
        }

        [Fact]
        public void SlidesGoOutWithTheirOwnTheirPresentationsOrTheGlobalTransition()
        {
            // The setting is kept in preferences and read back by Load.
            DO.Preferences.App.Settings.GlobalForegroundTransitionType = TransitionStoreType.Advanced;
            Assert.Equal(TransitionStoreType.Advanced, DO.Preferences.App.Load().GlobalForegroundTransitionType);
            var manager = new CoreManager(new ProCoreInstance(null)) { ForegroundTransition = new TransitionParameters("Dissolve", 1) };
            var options = new Controller.Triggering.SlideTriggerOptions(true, false, null, null, null, null);
            new TriggerService(manager).TriggerSlide(Cues[0], options, 0);
            // With no transition of its own or of its presentation, the slide goes out with the
            // manager's Dissolve; SlideLayer carries the slide's ID.
            Assert.Equal((Cues[0].Source.SlideAction.Slide.ID, "Dissolve"), (manager.ProCore.SlideLayer, manager.ProCore.SlideLayerTransition));
            Cues[1].Source.SlideAction.Slide.SelectedTransition = new TransitionParameters("Push", 1);
            new TriggerService(manager).TriggerSlide(Cues[1], options, 0);
            // A slide's own transition wins over the global one.
            Assert.Equal("Push", manager.ProCore.SlideLayerTransition);
            _doc.SelectedTransition = new TransitionParameters("Wipe", 1);
            new TriggerService(manager).TriggerSlide(Cues[2], options, 0);
            // The third slide has none of its own, so the presentation's transition is used.
            Assert.Equal("Wipe", manager.ProCore.SlideLayerTransition);
        }

        [Fact]
        public void PlaceholderLinksMediaOrAPresentationAndUnlinks()
        {
            // PresentationVM's link and unlink commands; its OpenSearchCommand searches to link to the placeholder.
            var placeholder = new PlaceholderCue();
            placeholder.PlaceholderAction.LinkMedia(ProPresenter.DO.Media.MediaHelper.CreateMedia("/m/intro.mp4"));
            Assert.True(placeholder.IsLinked);
            // A clone keeps the media link.
            Assert.NotNull(((PlaceholderCue)placeholder.Clone()).PlaceholderAction.LinkedMedia);
            placeholder.PlaceholderAction.LinkDocument(_doc);
            Assert.Same(_doc, placeholder.PlaceholderAction.LinkedDocument.DocumentAction.Presentation);
            // Unlink leaves the placeholder with no link at all.
            placeholder.PlaceholderAction.Unlink();
            Assert.False(placeholder.IsLinked);
            var search = new SearchContext(placeholder);
            // A search for a placeholder opens in linking mode aimed at it.
            Assert.Equal((SearchContext.SearchMode.Linking, placeholder), (search.Mode, search.Target));
        }

        [Fact]
        public void LinkingAPlaceholderSavesItsPlaylistWithTheLink()
        {
            _doc.Name = "Linked";
            DataVault.LibraryCollection[0].Add(_doc);
            var playlist = DataVault.LibraryPlaylistCollection.AddNewPlaylist("Sunday", null, 0);
            var cues = new[] { new PlaceholderCue(), new PlaceholderCue(), new PlaceholderCue() };
            cues.ToList().ForEach(playlist.Items.Add);
            cues[0].PlaceholderAction.LinkDocument(_doc);
            cues[1].PlaceholderAction.LinkMedia(ProPresenter.DO.Media.MediaHelper.CreateMedia("/m/intro.mp4"));
            // Linking alone saves the playlist: it is read back from the file with no save call.
            var read = ProPresenter.DO.Playlists.PlaylistsFile.Read().OfType<ProPresenter.DO.Playlists.GeneralPlaylist>().Single(p => p.ID == playlist.ID).Items.Cast<PlaceholderCue>().Select(c => c.PlaceholderAction).ToArray();
            Assert.Same(_doc, read[0].LinkedDocument.DocumentAction.Presentation);
            Assert.Equal("/m/intro.mp4", read[1].LinkedMedia.Path);
            // The unlinked placeholder reads back with neither link.
            Assert.False(read[2].LinkedDocument != null || read[2].LinkedMedia != null);
        }

        // PresentationVM (WPF) triggers CurrentCues.ElementAtOrDefault(n - 1) or the hotkey's cue.
        private ArrangedCue Trigger(ArrangedCue first, ArrangedCue then)
        {
            var manager = new CoreManager(new ProCoreInstance(null));
            var options = new Controller.Triggering.SlideTriggerOptions(false, false, _doc);
            // A null cue reaches TriggerSlide when a number or hotkey finds no slide; the slide
            // triggered first must stay active.
            new[] { first, then }.ToList().ForEach(c => new TriggerService(manager).TriggerSlide(c, options, 0));
            return manager.ActiveSlide;
        }

        /// <summary>
        /// With three slides, number 4 asks for index 3, which ElementAtOrDefault turns into null;
        /// triggering that leaves the first slide active.
        /// </summary>
        [Fact]
        public void TriggerByNumberOutOfRangeIsRefused() => Assert.Same(Cues[0], Trigger(Cues[0], Cues.ElementAtOrDefault(4 - 1)));

        [Fact]
        public void HotkeyWithNoSlideIsRefused()
        {
            Cues[1].Source.Hotkey = new SlideHotkey("A");
            // The hotkey stored as "A" matches "a"; "b" matches nothing, so the first slide stays
            // active.
            Assert.Same(Cues[1], Trigger(Cues[0], Cues.FirstOrDefault(c => c.Source.Hotkey?.Matches("a") == true)));
            Assert.Same(Cues[0], Trigger(Cues[0], Cues.FirstOrDefault(c => c.Source.Hotkey?.Matches("b") == true)));
        }

        private class Prompt : IQuickEditPrompt
        {
            public Vector2<double>? Shown;

            public void Show(Vector2<double> position) => Shown = position;

            public void Hide() => Shown = null;
        }
    }
}
