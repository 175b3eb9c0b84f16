/*
 * Exercises the props view model and its inspector against a CoreManager whose common paths point
 * into a temporary folder. The constructor empties the props presentation and installs a single
 * 1280×720 audience screen, so each test starts with no props and a known screen size. Tests drive
 * commands on PropsVM or PropsInspectorVM, then read the result back from the filtered list, the
 * saved props file, the core's props layer or the inspector's undo stack. Folder is static, so
 * every test in the class shares one base folder. The "Props" collection makes xUnit run these
 * tests one after another with any other class in that collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Pro.Common.Components.Reversibility;
using Pro.Common.Mathematics;
using Pro.Common.Utility;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;
using ProPresenter.UI.Commands;
using ProPresenter.UI.Props;
using ProPresenter.UI.Thumbnails;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    [Collection("Props")]
    public class PropsTests
    {
        /// <summary>
        /// Static, so it is computed once per class load and shared by all tests; props saved by
        /// one test stay on disk for the next, which is why the constructor clears the cues.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "PropsTests-" + Guid.NewGuid());
        private readonly CoreManager _manager;
        private readonly PropsVM _vm;

        public PropsTests()
        {
            // Called before the manager is built, so paths resolved from here on point under the
            // temporary folder.
            CommonPaths.ChangeBaseFolder(Folder);
            _manager = new CoreManager(new ProCoreInstance(null));
            var outputController = new ssAPIOutput(_manager);
            _vm = new PropsVM(_manager, outputController);
            // ToList takes a snapshot of every cue in every group before removing them, so the
            // groups are not changed while they are being enumerated.
            _vm.Presentation.RemoveCues(_vm.Presentation.ArrangementGroups.SelectMany(g => g.Cues).ToList());
            // One 1280×720 audience arrangement; the file-drop and EditProps tests expect props of
            // exactly that size.
            _manager.OutputConfiguration.AudienceArrangementScreens.Clear();
            _manager.OutputConfiguration.AudienceArrangementScreens.Add(new SingleScreenArrangement(ScreenTargetType.Audience, new PhysicalDevice { Width = 1280, Height = 720 }));
        }

        /// <summary>
        /// Re-evaluated on each access, so it always gives the current filtered names in display
        /// order.
        /// </summary>
        private string[] Names => _vm.FilteredProps.Select(p => p.Name).ToArray();

        /// <summary>
        /// First throws if no prop has the name; with duplicate names it returns the earliest one.
        /// </summary>
        private SlideCue Prop(string name) => _vm.FilteredProps.First(p => p.Name == name);

        /// <summary>
        /// Reads the props file back with System.Text.Json and returns the names in
        /// default-arrangement order, so a test can check that the on-disk order matches the
        /// in-memory order.
        /// </summary>
        private static string[] SavedNames()
        {
            var saved = JsonSerializer.Deserialize<PropsPresentation>(File.ReadAllText(DataVault.PropsFile));
            return saved.DefaultArrangement.ArrangedCues.Select(a => a.Source.Name).ToArray();
        }

        [Fact]
        public void AddDeleteDuplicateAndReorderAreSaved()
        {
            _vm.AddSlideCommand.Execute(null);
            _vm.AddSlideCommand.Execute(null);
            _vm.AddSlideCommand.Execute(null);
            // Adding a slide asks the view to rename the new prop.
            Assert.True(_vm.RenameNextItem);
            Assert.Equal(new[] { "Prop 1", "Prop 2", "Prop 3" }, Names);

            _vm.SelectedItems.Add(Prop("Prop 2"));
            _vm.DeleteCommand.Execute(null);
            Assert.Equal(new[] { "Prop 1", "Prop 3" }, Names);

            _vm.SelectedItems.Add(Prop("Prop 1"));
            // The copy keeps the name but must get its own ID, as the next assertion checks.
            _vm.DuplicateCommand.Execute(null);
            Assert.Equal(new[] { "Prop 1", "Prop 1", "Prop 3" }, Names);
            Assert.NotEqual(_vm.FilteredProps[0].ID, _vm.FilteredProps[1].ID);

            var last = Prop("Prop 3");
            // DroppedBefore with index 0 as the target moves Prop 3 to the front: [1, 1, 3]
            // becomes [3, 1, 1].
            _vm.MoveToCommand.Execute(new DragDropCommandParameters<SlideCue, PresentationBase> { Items = new[] { last }, TargetItem = _vm.FilteredProps[0], DroppedBefore = true });
            Assert.Equal(new[] { "Prop 3", "Prop 1", "Prop 1" }, Names);
            Assert.Equal(Names, SavedNames());

            // Index 3 equals the count, so Prop 3 goes to the end: [3, 1, 1] becomes [1, 1, 3].
            _vm.MoveTo(new[] { last }, 3);
            Assert.Equal(new[] { "Prop 1", "Prop 1", "Prop 3" }, Names);
        }

        [Fact]
        public void PasteGoesAfterTheLastSelectedPropAndCutRemoves()
        {
            // AddCue on the presentation bypasses AddSlideCommand, so these props keep the names
            // set here.
            _vm.Presentation.AddCue().Name = "A";
            _vm.Presentation.AddCue().Name = "B";
            _vm.Presentation.AddCue().Name = "C";
            _vm.SelectedItems.Add(Prop("C"));
            // Cut removes C from the list and leaves it available for the pastes below.
            _vm.CutCommand.Execute(null);
            Assert.Equal(new[] { "A", "B" }, Names);

            _vm.SelectedItems.Add(Prop("A"));
            Assert.True(_vm.PasteCommand.CanExecute(null));
            // Paste goes after the last selected prop, A, giving [A, C, B], and the pasted prop
            // becomes the selection.
            _vm.PasteCommand.Execute(null);
            Assert.Equal(new[] { "A", "C", "B" }, Names);
            Assert.Equal(new[] { "C" }, _vm.SelectedItems.Select(s => s.Name));

            _vm.SelectedItems.Clear();
            // With nothing selected, paste appends at the end; the clipboard still holds C, so a
            // second paste works.
            _vm.PasteCommand.Execute(null);
            Assert.Equal(new[] { "A", "C", "B", "C" }, Names);
        }

        [Fact]
        public void FilterKeepsPropsWhoseNameHoldsTheTextInAnyCase()
        {
            _vm.Presentation.AddCue().Name = "Logo";
            _vm.Presentation.AddCue().Name = "Countdown";
            _vm.Presentation.AddCue().Name = "Lower Third";
            // "LO" matches "Logo" and "Lower Third" regardless of case; "Countdown" has no "lo".
            _vm.FilterText = "LO";
            Assert.Equal(new[] { "Logo", "Lower Third" }, Names);
            // A whitespace-only filter shows all three props.
            _vm.FilterText = " ";
            Assert.Equal(3, Names.Length);
        }

        [Fact]
        public void RowCapacityIsSavedInTheAppPreferences()
        {
            _vm.RowCapacity = 7;
            Assert.Equal(7, DO.Preferences.App.Load().PropsViewerRowCapacity);
            // A new view model built on the same manager reads the saved value back, so the
            // setting is persisted rather than held in memory.
            Assert.Equal(7, new PropsVM(_manager, new ssAPIOutput(_manager)).RowCapacity);
        }

        [Fact]
        public void DroppedFileMakesAPropOfTheScreenSizeFilledWithTheImportedMedia()
        {
            // The file is written outside MediaAssets, so the directory assertion below shows the
            // prop points at an imported copy.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            _vm.DropFilesCommand.Execute(new DropMediaCommandParameters { Files = new[] { file } });

            var slide = (CustomSlide)Assert.Single(_vm.FilteredProps).SlideAction.Slide;
            var shape = Assert.IsType<RectangleShape>(Assert.Single(slide.Elements));
            // Both sizes come from the 1280×720 audience screen set in the constructor.
            Assert.Equal(new Vector2<double>(1280, 720), slide.Size);
            Assert.Equal(new Vector2<double>(1280, 720), shape.Size);
            Assert.Equal(Vector2<double>.Zero, shape.Position);
            var media = ((MediaFill)shape.Fill).Media;
            Assert.Equal(CommonPaths.MediaAssets, Path.GetDirectoryName(media.Path));
            Assert.True(File.Exists(media.Path));
        }

        [Fact]
        public void DroppedMediaCueFillsTheTargetPropOrBecomesAPropBeforeIt()
        {
            var target = _vm.Presentation.AddCue();
            var cue = new MediaCue();
            cue.MediaAction.Media = new VisualMedia { Path = "logo.png" };
            // IsDropInside with a TargetProp fills that existing prop instead of adding a new one.
            _vm.DropMediaCueCommand.Execute(new DropMediaCommandParameters { MediaCues = new[] { cue }, IsDropInside = true, TargetProp = target });

            var shape = (RectangleShape)((CustomSlide)target.SlideAction.Slide).Elements.Single();
            var media = ((MediaFill)shape.Fill).Media;
            Assert.Equal("logo.png", media.Path);
            // A different ID shows the prop's media is a separate object from the dropped cue's
            // media.
            Assert.NotEqual(cue.MediaAction.Media.ID, media.ID);
            Assert.Single(_vm.FilteredProps);

            // Onto the prop: a new prop just before it; onto empty space: at the end.
            _vm.DropMediaCueCommand.Execute(new DropMediaCommandParameters { MediaCues = new[] { cue }, DropIndex = 0 });
            // After the first drop at 0 the list is [new, target]; index 2 is past the end, so the
            // second drop appends, giving [new, target, new].
            _vm.DropMediaCueCommand.Execute(new DropMediaCommandParameters { MediaCues = new[] { cue }, DropIndex = 2 });
            Assert.Equal(1, _vm.FilteredProps.ToList().IndexOf(target));
            Assert.Equal(3, _vm.FilteredProps.Count());
        }

        [Fact]
        public void ToggleShowsThenHidesTheProp()
        {
            var prop = _vm.Presentation.AddCue();
            // Invoke and Execute are both used, so showing and hiding go through the command
            // either way.
            _vm.TogglePropCommand.Invoke(prop);
            Assert.Equal(new[] { prop.ID }, _manager.ProCore.PropsLayer);
            Assert.Same(prop, Assert.Single(_vm.ActiveProps).Source);

            _vm.TogglePropCommand.Execute(prop);
            Assert.Empty(_manager.ProCore.PropsLayer);
            Assert.Empty(_manager.ActiveProps);
            // With a null parameter the command reports that it cannot run.
            Assert.False(_vm.TogglePropCommand.CanExecute(null));
        }

        [Fact]
        public void InspectorTransitionPickerShowsAndChangesTheSelectedPropsOwn()
        {
            var dissolve = DataVault.Transitions.Transitions.First(t => t.Name == "Dissolve");
            var own = _vm.Presentation.AddCue();
            // The inspector should map these parameters back to the same Dissolve preset object.
            own.SlideAction.Slide.SelectedTransition = dissolve.Preset.Parameters;
            var other = _vm.Presentation.AddCue();
            var inspector = new PropsInspectorVM(new ssAPIOutput(_manager)) { PropSlide = own };
            Assert.Same(dissolve, inspector.TransitionHandler.SelectedTransition);
            // Changing the duration writes through to the selected prop's own transition.
            inspector.TransitionHandler.Duration = 2;
            Assert.Equal(2, own.SlideAction.Slide.SelectedTransition.Duration);

            inspector.PropSlide = other;
            // A prop without its own transition gets none from a duration change.
            inspector.TransitionHandler.Duration = 3;
            Assert.Null(other.SlideAction.Slide.SelectedTransition);

            // With no prop selected, picking a transition leaves SelectedTransition null.
            inspector.PropSlide = null;
            inspector.TransitionHandler.SelectedTransition = dissolve;
            Assert.Null(inspector.SelectedTransition);
        }

        [Fact]
        public void GlobalAndOwnTransitionsDriveThePropsLayer()
        {
            var dissolve = DataVault.Transitions.Transitions.First(t => t.Name == "Dissolve");
            // Selecting a global transition sets both the manager's PropsTransition and the
            // presentation's SelectedTransition.
            _vm.TransitionHandler.SelectTransition(dissolve);
            Assert.Equal(dissolve.Preset.Parameters, _manager.PropsTransition);
            Assert.Equal(dissolve.Preset.Parameters, _vm.Presentation.SelectedTransition);

            var prop = _vm.Presentation.AddCue();
            var inspector = new PropsInspectorVM(new ssAPIOutput(_manager)) { PropSlide = prop };
            var push = DataVault.Transitions.Transitions.First(t => t.Name == "Push");
            // The prop's own transition takes precedence over the global one when it is shown.
            inspector.SelectedTransition = push.Preset.Parameters;
            _vm.TogglePropCommand.Execute(prop);
            Assert.Equal("Push", _manager.ProCore.PropsLayerTransition);

            // After the own transition is removed, the second toggle (which hides the prop) falls
            // back to the global Dissolve.
            inspector.RemoveTransitionCommand.Execute(null);
            Assert.Null(prop.SlideAction.Slide.SelectedTransition);
            _vm.TogglePropCommand.Execute(prop);
            Assert.Equal("Dissolve", _manager.ProCore.PropsLayerTransition);
        }

        [Fact]
        public void EditPropsMakesAPropAtTheAudienceSizeWhenThereIsNone()
        {
            CustomPresentation edited = null;
            _vm.EditProps += p => edited = p;
            // With no props, the command creates one at the audience size before raising
            // EditProps.
            _vm.EditPropsCommand.Execute(ShowSource.PrimaryMenu);
            Assert.Same(_vm.Presentation, edited);
            var prop = Assert.Single(_vm.FilteredProps);
            Assert.Equal(new Vector2<double>(1280, 720), prop.SlideAction.Slide.Size);

            // A second run finds the existing prop and adds no other.
            _vm.EditPropsCommand.Execute(ShowSource.PrimaryMenu);
            Assert.Single(_vm.FilteredProps);
        }

        [Fact]
        public void InspectorBackgroundChangesAreOneUndoCommitEach()
        {
            var prop = _vm.Presentation.AddCue();
            var inspector = new PropsInspectorVM(new ssAPIOutput(_manager)) { PropSlide = prop };
            var stack = inspector.PropsDocument.UndoStack;
            // Baseline count, so the assertions below count only the commits this test makes.
            var commits = stack.Commits.Count;
            inspector.UseBackgroundColor = true;
            Assert.True(prop.SlideAction.Slide.UseBackgroundColor);
            Assert.Equal(commits + 1, stack.Commits.Count);

            // What ColorChangeStarted/Finished do around a colour picker's drag (ColorPair is a WPF type).
            stack.BeginCommit((UndoActionTypes.PropertiesChanged | UndoActionTypes.UpdateUI).ToAction(false));
            // Both colour sets fall inside one open commit, so they should count as a single undo
            // step.
            prop.SlideAction.Slide.BackgroundColor = new ColorValue(255, 16, 32, 48);
            prop.SlideAction.Slide.BackgroundColor = new ColorValue(255, 64, 80, 96);
            stack.EndCommit(null, null, commit: true);
            Assert.Equal(commits + 2, stack.Commits.Count);
            // Undo drops the whole drag and restores the colour held before it.
            stack.Undo();
            Assert.Equal(new ColorValue(255, 0, 0, 0), prop.SlideAction.Slide.BackgroundColor);
        }
    }
}
