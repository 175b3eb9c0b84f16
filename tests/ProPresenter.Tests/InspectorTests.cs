/*
 * Exercises the slide editor's inspectors end to end. Each test builds a presentation, opens it in
 * a PresentationEditorVM set to document editing, and selects a slide and sometimes an element. It
 * then drives one inspector view model and checks the data objects, the undo stack and, in places,
 * a file that was saved and read back. The static MessageDialogService.Presenter supplies the
 * answer to each question an inspector asks, and Dispose clears it. Every instance points
 * CommonPaths at a fresh temporary folder, which Reloaded and the chord chart test write into.
 */
using System;
using System.IO;
using System.Linq;
using Pro.DO.Transitions;
using Pro.UI.DialogService;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Label;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide;
using ProPresenter.DO.Slide.Builds;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Editor;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>The inspectors of the slide editor as MainLayoutVM builds it (the slide inspector's media also built beneath it, with a media provider that needs no dialog).</summary>
    public class InspectorTests : IDisposable
    {
        /// <summary>
        /// Core given to every EditorService that Editor builds, created per test instance with a
        /// null ProCoreInstance argument.
        /// </summary>
        private readonly CoreManager _manager;

        public InspectorTests()
        {
            // A new GUID-named base folder per instance keeps one test's files apart from
            // another's, since xUnit creates a new instance for each test.
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "inspectors-" + Guid.NewGuid()));
            _manager = new CoreManager(new ProCoreInstance(null));
        }

        /// <summary>
        /// The presenter is static, so a test that sets it would otherwise leave its answering
        /// lambda in place for later tests.
        /// </summary>
        public void Dispose() => MessageDialogService.Presenter = null;

        /// <summary>
        /// Builds the smallest editable presentation: one cue whose custom slide holds one named
        /// text shape, returned with it so tests can check the element directly.
        /// </summary>
        private static (CustomPresentation, ClosedBezierPath) PresentationWithText()
        {
            var presentation = new CustomPresentation();
            var slide = (CustomSlide)presentation.AddCue().SlideAction.Slide;
            var text = new ClosedBezierPath { Name = "Text", Text = "Hello" };
            slide.AddElement(text);
            return (presentation, text);
        }

        /// <summary>
        /// Opens the presentation in document edit mode with its first slide selected; a passed
        /// element is selected too, which points the element inspectors such as text and build at
        /// it.
        /// </summary>
        private PresentationEditorVM Editor(CustomPresentation presentation, SlideElementBase selected = null)
        {
            var editor = new PresentationEditorVM(new EditorService(_manager, new ssAPIOutput(_manager), new PasteStrategy())) { EditMode = EditMode.Document, Presentation = presentation };
            editor.SelectSlide(editor.Slides[0]);
            if (selected != null)
            {
                editor.SelectElementCommand.Execute(selected);
            }
            return editor;
        }

        [Fact]
        public void ScrollingText_AsksToRemoveReveals_AndIsOneUndoCommit()
        {
            var (presentation, text) = PresentationWithText();
            // Bullet reveal is set first so that turning scrolling on has to ask about removing
            // it.
            text.RevealType = RevealType.Bullet;
            var vm = (ScrollingTextInspectorVM)((TextInspectorVM)Editor(presentation, text).TextInspectorVM).ScrollingTextInspectorVM;
            var answer = DefaultButtons.No;
            var asked = 0;
            // Counts each question and returns whatever answer currently holds, so the test can
            // change the reply between tries.
            MessageDialogService.Presenter = r => { asked++; return answer; };

            // Answered No, the switch is refused: one question, scrolling stays off and the bullet
            // reveal is kept.
            vm.ShouldScrollText = true;
            Assert.Equal(1, asked);
            Assert.False(text.TextScroller.ShouldScrollText);
            Assert.Equal(RevealType.Bullet, text.RevealType);

            answer = DefaultButtons.Yes;
            // Answered Yes, scrolling turns on and the reveal is cleared to None.
            vm.ShouldScrollText = true;
            Assert.True(vm.ShouldScrollText);
            Assert.Equal(RevealType.None, text.RevealType);

            vm.ScrollRate = 9;
            vm.StartsOffScreen = true;
            Assert.Equal(9, text.TextScroller.ScrollRate);
            // One undo takes the rate back to its earlier 5 while scrolling stays on.
            presentation.UndoStack.Undo();
            Assert.Equal(5, vm.ScrollRate);
            Assert.True(vm.ShouldScrollText);
            // The next undo reverts the scroll switch and the reveal removal together, showing
            // they were a single commit.
            presentation.UndoStack.Undo();
            Assert.False(text.TextScroller.ShouldScrollText);
            Assert.Equal(RevealType.Bullet, text.RevealType);
        }

        [Fact]
        public void DocumentTransitionPicker_ShowsThePresentationsOwnAndIsToldOfChanges()
        {
            var (a, _) = PresentationWithText();
            var (b, _) = PresentationWithText();
            // Finds the built-in Dissolve entry by name; the presentation stores only its preset
            // parameters, and the handler is expected to map them back to this same entry.
            var dissolve = DataVault.Transitions.Transitions.Single(t => t.Name == "Dissolve");
            a.SelectedTransition = dissolve.Preset.Parameters;
            var editor = Editor(a);
            var handler = ((DocumentInspectorVM)editor.DocumentInspectorVM).TransitionHandler;
            Assert.Same(dissolve, handler.SelectedTransition);
            var told = new System.Collections.Generic.List<string>();
            // Records every property name the handler reports as changed.
            handler.PropertyChanged += (s, e) => told.Add(e.PropertyName);

            // A typed duration writes through to the presentation's own transition parameters and
            // is announced.
            handler.Duration = 4;
            Assert.Equal(4, a.SelectedTransition.Duration);
            Assert.Contains(nameof(handler.Duration), told);

            // Another presentation, with none of its own: a typed duration doesn't give it the first one's.
            editor.Presentation = b;
            Assert.Null(handler.SelectedTransition);
            handler.Duration = 3;
            Assert.Null(b.SelectedTransition);
            told.Clear();
            // Setting the transition on the presentation itself, not through the handler, still
            // reaches the handler and raises SelectedTransition.
            b.SelectedTransition = dissolve.Preset.Parameters;
            Assert.Same(dissolve, handler.SelectedTransition);
            Assert.Contains(nameof(handler.SelectedTransition), told);
        }

        [Fact]
        public void DocumentTransition_IsSetAndRemoved_CcliInfoFollowsHoW()
        {
            var (presentation, _) = PresentationWithText();
            var vm = (DocumentInspectorVM)Editor(presentation).DocumentInspectorVM;
            // A transition built here with a 1.5 second duration rather than taken from the
            // built-in list.
            var dissolve = new TransitionParameters("Dissolve", 1.5);

            // The view model stores this very object on the presentation, and the handler makes it
            // the active one.
            vm.SelectedTransition = dissolve;
            Assert.Same(dissolve, presentation.SelectedTransition);
            Assert.Same(dissolve, vm.TransitionHandler.ActiveTransition);

            vm.TransitionHandler.ChangeDuration(3);
            Assert.Equal(3, presentation.SelectedTransition.Duration);

            // Removing clears the presentation's transition; undo brings back the one with the
            // changed duration of 3, not the original 1.5.
            vm.RemoveTransitionCommand.Execute(null);
            Assert.Null(presentation.SelectedTransition);
            presentation.UndoStack.Undo();
            Assert.Equal(3, presentation.SelectedTransition.Duration);

            var raised = false;
            vm.PropertyChanged += (s, e) => raised |= e.PropertyName == nameof(vm.ShowCCLIInfo);
            // ShowHoW is a global preference: flipping it must raise ShowCCLIInfo on the view
            // model, and the two must agree afterwards.
            DO.Preferences.General.Settings.ShowHoW = !vm.ShowCCLIInfo;
            Assert.True(raised);
            Assert.Equal(DO.Preferences.General.Settings.ShowHoW, vm.ShowCCLIInfo);
            // Flipped back so the global setting ends where it started.
            DO.Preferences.General.Settings.ShowHoW = !vm.ShowCCLIInfo;
        }

        [Fact]
        public void BuildAddedAndOrdered_DeliveryAsksWhenScrolling_RevealFromBuildOutDelay_SlideTransition()
        {
            // a is the helper's text shape; b is a second shape with two lines of text on the same
            // slide.
            var (presentation, a) = PresentationWithText();
            var slide = (CustomSlide)presentation.ArrangementGroups[0].Cues[0].SlideAction.Slide;
            var b = new ClosedBezierPath { Name = "B", Text = "One\nTwo" };
            slide.AddElement(b);
            var editor = Editor(presentation, a);
            var vm = (BuildInspectorVM)editor.BuildInspectorVM;
            var dissolve = new TransitionParameters("Dissolve", 1);

            // A build-in transition set while a is selected gives a a build; selecting b and
            // setting it again appends b's, so the slide's builds run a then b.
            vm.BuildInTransition = dissolve;
            editor.SelectElementCommand.Execute(b);
            vm.BuildInTransition = dissolve;
            Assert.Equal(new IBuild[] { a.BuildIn, b.BuildIn }, slide.Builds);
            // AfterLast is offered for b because a build already comes before it.
            Assert.Contains(StartMode.AfterLast, vm.AvailableStartMode);

            // Starting b with the slide moves it ahead of a, and BuildIndexMap then gives b, now
            // first, the number 1.
            vm.Start = StartMode.WithSlide;
            Assert.Equal(new IBuild[] { b.BuildIn, a.BuildIn }, slide.Builds);
            Assert.Equal(1, vm.BuildIndexMap[b.BuildIn]);
            // Undo restores both the order and b's earlier WithClick start.
            presentation.UndoStack.Undo();
            Assert.Equal(new IBuild[] { a.BuildIn, b.BuildIn }, slide.Builds);
            Assert.Equal(StartMode.WithClick, b.BuildIn.Start);

            // With b scrolling, changing its delivery to Bullet asks first; answered No, the
            // reveal stays None.
            b.TextScroller.ShouldScrollText = true;
            var answer = DefaultButtons.No;
            MessageDialogService.Presenter = r => answer;
            vm.ChangeDeliveryCommand.Execute(RevealType.Bullet);
            Assert.Equal(RevealType.None, b.RevealType);
            answer = DefaultButtons.Yes;
            // Answered Yes, the bullet delivery is set and scrolling is turned off.
            vm.ChangeDeliveryCommand.Execute(RevealType.Bullet);
            Assert.Equal(RevealType.Bullet, b.RevealType);
            Assert.False(b.TextScroller.ShouldScrollText);
            // Bullet delivery on the two lines "One" and "Two" yields exactly one child build, and
            // choosing it sets RevealFromIndex to 1.
            vm.ChangeRevealFromIndexCommand.Execute(Assert.Single(b.ChildBuilds));
            Assert.Equal(1, b.RevealFromIndex);

            // Giving b a build-out with a 2 second delay adds that build-out to the slide's
            // builds.
            vm.BuildOutTransition = dissolve;
            vm.Delay = Pro.Common.Time.TimeSlice.FromSeconds(2);
            Assert.Equal(2, b.BuildOut.Delay.TotalSeconds);
            Assert.Contains(b.BuildOut, slide.Builds);

            // Cut is picked through the slide transition handler and lands on the slide as the
            // preset's parameters.
            vm.SlideTransitionHandler.SelectTransition(DataVault.Transitions.CutTransition);
            Assert.Equal(DataVault.Transitions.CutTransition.Preset.Parameters, slide.SelectedTransition);

            // Saved with their elements, found again by ID.
            var loaded = (CustomSlide)Reloaded(presentation).ArrangementGroups[0].Cues[0].SlideAction.Slide;
            // Compares each build's element ID, direction, start, delay and transition before and
            // after the round trip, in order.
            Assert.Equal(slide.Builds.Cast<Build>().Select(c => (c.Element.ID, c.IsBuildIn, c.Start, c.Delay, c.SelectedTransition)),
                loaded.Builds.Cast<Build>().Select(c => (c.Element.ID, c.IsBuildIn, c.Start, c.Delay, c.SelectedTransition)));
            var loadedB = (ClosedBezierPath)loaded.Elements[1];
            // After reading, the builds are a's build-in, b's build-in and b's build-out, so
            // positions 1 and 2 must be the very objects b holds as BuildIn and BuildOut.
            Assert.Equal((loadedB.BuildIn, loadedB.BuildOut), (loaded.Builds[1], loaded.Builds[2]));
            Assert.Single(loadedB.ChildBuilds);

            // An open path given Template delivery becomes the only build-from point once the
            // inspector switches to layout applications mode.
            var line = new OpenBezierPath();
            slide.AddElement(line);
            editor.SelectElementCommand.Execute(line);
            vm.ChangeDeliveryCommand.Execute(RevealType.Template);
            vm.EditMode = EditMode.LayoutApplications;
            Assert.Equal(new[] { line.BuildIn }, vm.BuildFromPoints);
        }

        /// <summary>
        /// Writes the presentation to a uniquely named .pro file in the base folder and reads it
        /// back, so checks run against what was saved rather than the objects in memory.
        /// </summary>
        private static CustomPresentation Reloaded(CustomPresentation presentation)
        {
            var path = Path.Combine(CommonPaths.Base, Guid.NewGuid() + ".pro");
            PresentationFile.Write(presentation, path);
            return PresentationFile.Read(path);
        }
        /// <summary>
        /// Answers every media request with a new image and ignores any file list, so adding
        /// graphic media needs no open-file dialog.
        /// </summary>
        private class FakeMediaProvider : IMediaProvider
        {
            public void GetMedia(Action<MediaBase> mediaCallback) => mediaCallback(new VisualMedia { MediaType = MediaType.Image });

            public void GetMedia(System.Collections.Generic.IEnumerable<string> files, Action<MediaBase> mediaCallback) => GetMedia(mediaCallback);
        }

        /// <summary>
        /// Builds a SlideInspectorVM outside the editor, on a new presentation's first cue, and
        /// returns the cue as well.
        /// </summary>
        private static (SlideInspectorVM, SlideCue) SlideInspector()
        {
            var presentation = new CustomPresentation();
            var cue = presentation.AddCue();
            var vm = new SlideInspectorVM(new FakeMediaProvider()) { Presentation = presentation };
            vm.SelectedSlide = (CustomSlide)cue.SlideAction.Slide;
            return (vm, cue);
        }

        [Fact]
        public void Slide_EnabledAndLabel_ReachTheCue()
        {
            var (presentation, _) = PresentationWithText();
            var vm = (SlideInspectorVM)Editor(presentation).SlideInspectorVM;
            var cue = presentation.ArrangementGroups[0].Cues[0];
            // Turning the item off writes through to the cue.
            vm.ItemEnabled = false;
            Assert.False(cue.IsEnabled);
            // Applying through the label editor both sets the label and makes it the selected one.
            vm.LabelEditorVM.Interactor.Apply("Chorus", "#FF0000FF");
            Assert.Equal("Chorus", vm.SelectedLabel.Text);

            // One label: the cue's, which the show view and the label link read, with an undo step, saved.
            vm.SelectedLabel = new ActionLabel("Verse") { ColorCode = "#FF00FF00" };
            Assert.Equal("Verse", cue.Label.Text);
            var raised = false;
            vm.PropertyChanged += (s, e) => raised |= e.PropertyName == nameof(vm.SelectedLabel);
            // Undo returns cue and view model to Chorus and is announced as a SelectedLabel
            // change.
            presentation.UndoStack.Undo();
            Assert.True(raised);
            Assert.Equal(("Chorus", "Chorus"), (cue.Label.Text, vm.SelectedLabel.Text));
            // The reread cue keeps Chorus together with its colour code.
            var saved = Reloaded(presentation).ArrangementGroups[0].Cues[0].Label;
            Assert.Equal(("Chorus", "#FF0000FF"), (saved.Text, saved.ColorCode));
        }

        [Fact]
        public void Slide_ChordChartPdf_AcceptedCountedAndRemoved()
        {
            var (vm, _) = SlideInspector();
            var pdf = Path.Combine(CommonPaths.Base, "chart.pdf");
            // The base folder is only a path until created here, and the PDF is written into it.
            Directory.CreateDirectory(CommonPaths.Base);
            // A minimal one-page PDF body; PdfRenderer is opened on it below to confirm it reads
            // as one page.
            File.WriteAllText(pdf, "%PDF-1.4 1 0 obj << /Type /Page >> endobj");
            // The drop command accepts the .pdf file and refuses notes.txt.
            Assert.True(vm.DropChordChartCommand.CanExecute(new FileInfo(pdf)));
            Assert.False(vm.DropChordChartCommand.CanExecute(new FileInfo("notes.txt")));
            using (var renderer = new Pro.PDF.PdfRenderer(pdf))
            {
                Assert.Equal(1, renderer.PageCount);
            }
            // The chart is attached straight on the slide at page 1, then removed through the
            // inspector.
            vm.SelectedSlide.ChangeChordChart(pdf, 1);
            Assert.True(vm.RemoveChordChartCommand.CanExecute(null));
            vm.RemoveChordChartCommand.Execute(null);
            Assert.Null(vm.SelectedSlide.ChordChart);
        }

        [Fact]
        public void Slide_GraphicMediaAndLiveVideoActions_AddRemoveAndOpenSetup()
        {
            var (vm, _) = SlideInspector();
            // The add command takes its media from the provider, giving one graphic media entry;
            // removing it leaves none.
            vm.AddMediaActionCommand.Execute(null);
            Assert.Single(vm.GraphicMedia);
            vm.RemoveMediaActionCommand.Execute(null);
            Assert.False(vm.GraphicMediaActionPresent);
            // A live video input action can be added, and opening its setup raises
            // OpenLiveVideoSetup.
            vm.AddVideoInputActionCommand.Execute(null);
            Assert.True(vm.VideoInputMediaActionPresent);
            var opened = false;
            vm.OpenLiveVideoSetup += input => opened = true;
            vm.OpenLiveVideoSetupCommand.Execute(null);
            Assert.True(opened);
        }
    }
}
