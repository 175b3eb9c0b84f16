/*
 * Exercises the stage window's view model against the shared stage presentation and output
 * configuration. It covers the stage message, the layout chosen for each stage screen, layout
 * edits and undo of a background colour change. Because DataVault and OutputVault are static, each
 * test starts from a fresh temporary base folder, an empty stage screen collection and a stage
 * presentation trimmed back to its first layout. Each test gets its own CoreManager and StageVM,
 * and several tests build a second CoreManager to check that what the first one saved is read
 * back.
 */
using System;
using System.IO;
using System.Linq;
using Pro.Common.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Events;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Presentation;
using ProPresenter.UI.Stage;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;
using AppSettings = ProPresenter.DO.Preferences.App;

namespace ProPresenter.Tests
{
    /// <summary>
    /// Placing the class in a named collection makes xUnit run it serially with any other class in
    /// that collection, since the vaults reset below are static.
    /// </summary>
    [Collection("Stage")]
    public class StageTests
    {
        /// <summary>
        /// xUnit constructs the class once per test, so these are fresh for every test.
        /// </summary>
        private readonly CoreManager _manager;
        private readonly StageVM _vm;

        public StageTests()
        {
            // A unique base folder per test, so settings and stage files written by one test are
            // not read by the next.
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "pp-stage-" + Guid.NewGuid()));
            // Screens left behind by an earlier test would otherwise still have entries in
            // StageScreenLayoutMap.
            OutputVault.StageScreenArrangementCollection.Clear();
            // Keeps only the first layout, which the tests treat as the default that new screens
            // get and that deleted layouts fall back to.
            var extra = Layouts.Skip(1).ToList();
            if (extra.Any())
            {
                Stage.RemoveCues(extra);
            }
            // The core instance gets null; the tests read the stage message state back from its
            // properties.
            _manager = new CoreManager(new ProCoreInstance(null));
            _vm = NewVM(_manager);
        }

        private static StagePresentation Stage => DataVault.StagePresentation;

        /// <summary>
        /// ToArray copies the layouts on every read, so an array taken before AddCue or RemoveCues
        /// does not change afterwards.
        /// </summary>
        private static SlideCue[] Layouts => Stage.Layouts.ToArray();

        // As MainLayoutVM builds it.
        private static StageVM NewVM(CoreManager manager) =>
            new StageVM(manager, new ssAPIOutput(manager).OutputConfiguration.StageArrangementScreens, DataVault.StagePresentation);

        /// <summary>
        /// Adding to the shared collection is how a new stage screen reaches the output
        /// configuration; LayoutOf later matches on the returned screen's ID.
        /// </summary>
        private ScreenArrangementBase AddScreen(string name)
        {
            var screen = new ScreenArrangementBase { Name = name };
            OutputVault.StageScreenArrangementCollection.Add(screen);
            return screen;
        }

        /// <summary>
        /// Matches by ID rather than by reference; Single throws if the screen has no entry or more
        /// than one.
        /// </summary>
        private static SlideCue LayoutOf(CoreManager manager, ScreenArrangementBase screen) =>
            manager.OutputConfiguration.StageScreenLayoutMap.Single(p => p.Key.ID == screen.ID).Value;

        /// <summary>
        /// Publishes a request that carries a callback and returns whatever the callback received.
        /// The result stays null unless a handler answers during Publish, since state is read right
        /// after it.
        /// </summary>
        private StageMessageState AskState()
        {
            StageMessageState state = null;
            ApplicationEventPublisher.Publish(new StageMessageStateRequest(s => state = s));
            return state;
        }

        /// <summary>
        /// Showing the message must reach the core, the VM flag, the published state and the app
        /// settings; hiding clears the shown flag but keeps the text.
        /// </summary>
        [Fact]
        public void StageMessageShowsAndHides()
        {
            _vm.StageMessage = "Wrap up";
            _vm.ShowMessageCommand.Execute(null);
            Assert.Equal("Wrap up", _manager.ProCore.StageMessage);
            Assert.True(_vm.MessageShown);
            Assert.Equal(new StageMessageState(true, "Wrap up"), AskState());
            // Loaded afresh, so the message text has to have been persisted, not only held in
            // memory.
            Assert.Equal("Wrap up", AppSettings.Load().StageMessage);

            _vm.HideMessageCommand.Execute(null);
            Assert.False(_manager.ProCore.IsStageMessageShown);
            Assert.False(_vm.MessageShown);
            Assert.Equal(new StageMessageState(false, "Wrap up"), AskState());
        }

        /// <summary>
        /// A new screen gets the first layout. Choosing another layout for one screen leaves the
        /// other screen alone and survives a new CoreManager, and removing a screen drops its map
        /// entry.
        /// </summary>
        [Fact]
        public void LayoutOfEachScreenIsChosenAndSaved()
        {
            var first = Layouts[0];
            var second = Stage.AddCue();
            var left = AddScreen("Left");
            var right = AddScreen("Right");
            Assert.Same(first, LayoutOf(_manager, left));

            _vm.ChangeLayoutCommand.Execute(new StageCueAssignmentParameter(right, second));
            Assert.Same(second, LayoutOf(_manager, right));
            Assert.Same(first, LayoutOf(_manager, left));

            // A second CoreManager reads the saved configuration; Same holds because both resolve
            // to a cue of the one static stage presentation.
            var reloaded = new CoreManager(new ProCoreInstance(null));
            Assert.Same(second, LayoutOf(reloaded, right));

            // The screen is removed by looking up the collection's own instance with its ID.
            OutputVault.StageScreenArrangementCollection.Remove(OutputVault.StageScreenArrangementCollection.First(s => s.ID == left.ID));
            Assert.DoesNotContain(_manager.OutputConfiguration.StageScreenLayoutMap, p => p.Key.ID == left.ID);
        }

        /// <summary>
        /// Once the chosen layout is deleted, the screen must map to the first layout, both live
        /// and after a reload.
        /// </summary>
        [Fact]
        public void DeletedLayoutFallsBackToTheFirst()
        {
            var second = Stage.AddCue();
            var screen = AddScreen("Main");
            _vm.ChangeLayoutCommand.Execute(new StageCueAssignmentParameter(screen, second));

            Stage.RemoveCues(new[] { second });
            Assert.Same(Layouts[0], LayoutOf(_manager, screen));
            Assert.Same(Layouts[0], LayoutOf(new CoreManager(new ProCoreInstance(null)), screen));
        }

        [Fact]
        public void LayoutsEditedInTheEditorReachTheStageWindow()
        {
            // The commands route through the Screens menu's WPF commands to the screen configuration and
            // the layout editor; beneath them: what the editor changes in the stage layouts reaches this VM and is saved.
            var changed = 0;
            // Counts only StageLayouts notifications; two are expected, one for the added cue and
            // one for its rename.
            _vm.PropertyChanged += (s, e) => changed += e.PropertyName == nameof(StageVM.StageLayouts) ? 1 : 0;
            var added = Stage.AddCue();
            added.Name = "Countdown";
            Assert.Equal(2, changed);
            Assert.Contains(_vm.StageLayouts, l => l.Name == "Countdown");
            // The rename has to be written to the stage presentation file straight away.
            Assert.Contains("Countdown", File.ReadAllText(DataVault.StagePresentationFile));
        }

        /// <summary>
        /// Three intermediate colours followed by CompleteColorChange with the pre-drag colour must
        /// make one commit: undo restores the old colour and redo the last one, 30.
        /// </summary>
        [Fact]
        public void BackgroundColourChangeIsOneUndoCommit()
        {
            // The picker hands a ColorPair (a WPF colour) to ColorChangeFinishedCommand; beneath it, the slide.
            var inspector = new StageLayoutInspectorVM { SlideCue = Layouts[0] };
            // The inspector is only used to reach the slide of the first layout.
            var slide = inspector.SlideCue.SlideAction.Slide;
            var old = slide.BackgroundColor;
            var commits = Stage.UndoStack.Commits.Count;
            slide.BackgroundColor = new ColorValue(255, 10, 0, 0);
            slide.BackgroundColor = new ColorValue(255, 20, 0, 0);
            slide.BackgroundColor = new ColorValue(255, 30, 0, 0);
            slide.CompleteColorChange(old);

            Assert.Equal(commits + 1, Stage.UndoStack.Commits.Count);
            Stage.UndoStack.Undo();
            Assert.Equal(old, slide.BackgroundColor);
            Stage.UndoStack.Redo();
            Assert.Equal(new ColorValue(255, 30, 0, 0), slide.BackgroundColor);
        }
    }
}
