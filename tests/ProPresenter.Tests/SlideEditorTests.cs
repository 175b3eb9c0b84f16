/*
 * Drives the presentation editor view model through its commands on presentations built in code,
 * covering slide and element editing, text splitting, the pen and sending slides to output, with
 * undo read from each presentation's own stack. Each test opens a presentation through Open, which
 * sets the edit mode, then the presentation, then selects the first slide. The nested Editor
 * subclass only exposes the static slide-stepping helper that keyboard navigation uses, so
 * stepping can be tested without WPF input. The constructor gives each test a fresh base folder,
 * manager and editor service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pro.Common.Mathematics;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;
using ProPresenter.DO.Themes;
using ProPresenter.UI.Controls;
using ProPresenter.UI.SlideEditor.Pens;
using ProPresenter.UI.Thumbnails;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>The presentation editor as MainLayoutVM builds and opens it (mode, presentation, first slide).</summary>
    public class SlideEditorTests
    {
        private readonly CoreManager _manager;
        private readonly Editor _editor;

        // Next/previous read the keyboard (WPF): their slide stepping is reached beneath it.
        private class Editor : PresentationEditorVM
        {
            /// <summary>
            /// Passes the service straight to the base editor.
            /// </summary>
            public Editor(IEditorService service) : base(service)
            {
            }

            /// <summary>
            /// Wraps the inherited GetSlideAtOffset so tests can step forward or back from a slide.
            /// </summary>
            public static CustomSlide Step(IEnumerable<CustomSlide> slides, CustomSlide from, bool forward) => GetSlideAtOffset(slides, from, forward);
        }

        public SlideEditorTests()
        {
            // A Guid-named folder per test instance, set before the manager is built.
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "slideeditor-" + Guid.NewGuid()));
            _manager = new CoreManager(new ProCoreInstance(null));
            _editor = new Editor(new EditorService(_manager, new ssAPIOutput(_manager), new PasteStrategy()));
        }

        /// <summary>
        /// Builds a presentation with the given number of plain cues; mode is set before the
        /// presentation, and the first slide is selected last.
        /// </summary>
        private CustomPresentation Open(int slides, EditMode mode = EditMode.Presentation)
        {
            var presentation = new CustomPresentation();
            Enumerable.Range(0, slides).ToList().ForEach(_ => presentation.AddCue());
            _editor.EditMode = mode;
            _editor.Presentation = presentation;
            _editor.SelectSlide(_editor.Slides.First());
            return presentation;
        }

        [Fact]
        public void LoadsGroupsAndSlides_SelectsAllByIndexAndSteps()
        {
            Open(3);
            var slides = _editor.Slides.ToList();
            // Three plain cues make three slides in a single group.
            Assert.Equal((3, 1), (slides.Count, _editor.CueGroupKeys.Count));
            Assert.Same(slides[0], _editor.SelectedSlide);

            // The index is 1-based: 3 selects the third slide.
            _editor.SelectSlideByIndexCommand.Execute(3);
            Assert.Same(slides[2], _editor.SelectedSlide);
            _editor.SelectAllSlidesCommand.Execute(null);
            Assert.Equal(3, _editor.SelectedSlides.Count);
            // Stepping from the middle slide reaches its neighbour on either side.
            Assert.Same(slides[2], Editor.Step(slides, slides[1], true));
            Assert.Same(slides[0], Editor.Step(slides, slides[1], false));
        }

        [Fact]
        public void SlidesAddCopyPasteDeleteMoveApplyTemplate_UndoSteps()
        {
            var presentation = Open(2);
            var template = new TemplateSlide();
            template.Elements.Add(new RectangleShape { Name = "Title" });
            // Adding with a template gives a new slide carrying the template's element, and that
            // slide becomes selected; one undo removes it.
            _editor.AddCommand.Execute(template);
            Assert.Equal((3, "Title"), (_editor.Slides.Count, _editor.SelectedSlide.Elements.Single().Name));
            presentation.UndoStack.Undo();
            Assert.Equal(2, _editor.Slides.Count);

            var first = _editor.Slides[0];
            _editor.SelectSlide(first);
            // Duplicate and cut act on the selected slide; undoing the cut restores the third
            // slide.
            _editor.DuplicateCommand.Execute(null);
            Assert.Equal(3, _editor.Slides.Count);
            _editor.CutCommand.Execute(null);
            Assert.Equal(2, _editor.Slides.Count);
            presentation.UndoStack.Undo();
            Assert.Equal(3, _editor.Slides.Count);

            var last = _editor.Slides.Last();
            // Dropping first onto the last item makes it last; one undo restores the order.
            _editor.MoveSlidesCommand.Execute(new DragDropCommandParameters<CustomSlide, PresentationBase> { Items = new[] { first }, TargetItem = last });
            Assert.Same(first, _editor.Slides.Last());
            presentation.UndoStack.Undo();
            Assert.Same(first, _editor.Slides.First());

            _editor.SelectSlide(first);
            // Applying the template leaves first with the template's single Title element.
            _editor.ApplyTemplateToSelectedSlidesCommand.Execute(template);
            Assert.Equal("Title", first.Elements.Single().Name);
        }

        [Fact]
        public void SlidesPasteIntoAnotherPresentation_AfterTheSelection()
        {
            Open(2);
            _editor.SelectAllSlidesCommand.Execute(null);
            // Copied slides pasted into another presentation get new IDs, stay selected, and are
            // taken back by one undo.
            _editor.CopyCommand.Execute(null);
            var ids = _editor.Slides.Select(s => s.ID).ToList();

            var other = Open(1);
            Assert.True(_editor.PasteCommand.CanExecute(null));
            _editor.PasteCommand.Execute(null);
            Assert.Equal((3, 2), (_editor.Slides.Count, _editor.SelectedSlides.Count));
            Assert.DoesNotContain(_editor.Slides, s => ids.Contains(s.ID));
            other.UndoStack.Undo();
            Assert.Single(_editor.Slides);
        }

        [Fact]
        public void ElementsHideLockCopyPasteDuplicateOrderDelete_Undo()
        {
            var presentation = Open(1, EditMode.Stage);
            var slide = _editor.SelectedSlide;
            // AddShapeCommand names WPF's Colors: the shape goes in beneath it
            var shape = (RectangleShape)ElementHelper.ConstructShape(ShapeType.Rectangle, slide.Size);
            // ConstructShape sizes the rectangle from the slide size; it is added directly, then
            // selected.
            slide.AddElement(shape);
            _editor.SelectElementCommand.Execute(shape);
            Assert.Same(shape, Assert.Single(_editor.SelectedSlideElements));
            var raised = 0;
            // Counts only AvailableInspectorTabs notifications.
            _editor.PropertyChanged += (s, e) => raised += e.PropertyName == nameof(_editor.AvailableInspectorTabs) ? 1 : 0;
            shape.Text = "A";
            var once = raised;
            // Selecting the same element again must not add notifications: a text change
            // afterwards raises as many as after the first selection.
            _editor.SelectElementCommand.Execute(shape);
            raised = 0;
            shape.Text = "B";
            Assert.Equal(once, raised);

            // Hide and lock act on the selection and the editor reports both; lock runs a second
            // time before copying.
            _editor.HideElementsCommand.Execute(null);
            _editor.LockElementsCommand.Execute(null);
            Assert.True(shape.IsHidden && shape.IsLocked && _editor.IsHidden && _editor.IsLocked);
            _editor.LockElementsCommand.Execute(null);

            _editor.CopyElementsCommand.Execute(null);
            _editor.PasteElementsCommand.Execute(null);
            // Copy, paste and duplicate give three elements; the duplicate, third in the list,
            // sits at the shape's position plus Vector2<double>(20).
            _editor.DuplicateElementsCommand.Execute(null);
            Assert.Equal(3, slide.Elements.Count);
            var duplicate = (SlideElementBase)slide.Elements[2];
            Assert.Equal(shape.Position + new Vector2<double>(20), duplicate.Position);

            // Send to back moves the selected duplicate to index 0; delete removes it, and one
            // undo puts it back at index 0.
            _editor.SendToBackElementsCommand.Execute(null);
            Assert.Same(duplicate, slide.Elements[0]);
            _editor.DeleteElementsCommand.Execute(null);
            Assert.Equal(2, slide.Elements.Count);
            presentation.UndoStack.Undo();
            Assert.Same(duplicate, slide.Elements[0]);

            // Overlay edit hands the given element to the overlay editor.
            _editor.OverlayEditCommand.Execute(shape);
            Assert.Same(shape, _editor.OverlayEditorVM.Element);
        }

        [Fact]
        public void SplitsTextAtTheCaretToANewSlide_AndFitsTheShapeToItsText()
        {
            var presentation = Open(1);
            var text = new RectangleShape { Text = "Hello World", IsEditModeActive = true };
            _editor.SelectedSlide.AddElement(text);
            _editor.SelectElementCommand.Execute(text);
            // Select(6, 0) puts the caret after "Hello " with nothing selected.
            text.EditTextbox = new EditTextbox(text.Text);
            text.EditTextbox.Select(6, 0);

            // Text after the caret moves to a new selected slide in second place, as a
            // ClosedBezierPath element.
            _editor.BreakTextToNewSlideCommand.Execute(null);
            Assert.Equal(("Hello ", 2), (text.Text.AllText, _editor.Slides.IndexOf(_editor.SelectedSlide) + 1));
            Assert.Equal("World", _editor.SelectedSlide.Elements.OfType<ClosedBezierPath>().Single().Text.AllText);
            _editor.SelectSlide(_editor.Slides[0]);
            // A caret at 3 in "Hello " moves "lo " to the start of the next slide's text, joined
            // to "World" by a newline.
            text.EditTextbox.Select(3, 0);
            _editor.BreakTextToNextSlideCommand.Execute(null);
            Assert.Equal("lo \nWorld", _editor.SelectedSlide.Elements.OfType<ClosedBezierPath>().Single().Text.AllText);
            // Two undos revert both breaks.
            presentation.UndoStack.Undo();
            presentation.UndoStack.Undo();
            Assert.Equal(("Hello World", 1), (text.Text.AllText, _editor.Slides.Count));
            // Fit to text sizes the shape from font size s and the 11 characters of "Hello World":
            // width 11 × s × 0.55 + s / 2, height s × 1.7.
            _editor.FitToTextCommand.Execute(text);
            var size = text.Text.Attributes.RunSettings.FontSize;
            Assert.Equal(new Vector2<double>(11 * size * 0.55 + size / 2, size * 1.7), text.Size);
        }

        [Fact]
        public void PenDrawsAnOpenPath_PointsRemovableAboveTheFewest()
        {
            Open(1, EditMode.Stage);
            _editor.ActivatePenCommand.Execute(null);
            var pen = Assert.IsType<OpenBezierPathPen>(_editor.ActivePen);
            // The helper text after three points differs from that after the first one.
            pen.AddPoint(new Vector2<double>(100, 100));
            var first = _editor.PenHelperText;
            pen.AddPoint(new Vector2<double>(300, 200));
            pen.AddPoint(new Vector2<double>(500, 100));
            Assert.NotEqual(first, _editor.PenHelperText);

            // Completing adds the path to the slide; its size is the points' bounding box, x 100
            // to 500 and y 100 to 200, so 400 by 100.
            var path = Assert.IsType<OpenBezierPath>(pen.Complete(_editor.SelectedSlide));
            Assert.Same(path, Assert.Single(_editor.SelectedSlide.Elements));
            Assert.Equal(new Vector2<double>(400, 100), path.Size);
            _editor.SelectElementCommand.Execute(path);
            // With three points the middle one can be removed; with two left, removal is refused.
            Assert.True(_editor.RemovePointCommand.CanExecute(path.Points[1]));
            _editor.RemovePointCommand.Execute(path.Points[1]);
            Assert.False(_editor.RemovePointCommand.CanExecute(path.Points[1]));
        }

        [Fact]
        public void SelectedSlideGoesLive_AndStageLayoutToItsScreen()
        {
            Open(2);
            _editor.SelectSlide(_editor.Slides[1]);
            // Triggering the selected slide puts its ID on the core's slide layer.
            _editor.TriggerSelectedSlideCommand.Execute(null);
            Assert.Equal(_editor.Slides[1].ID, _manager.ProCore.SlideLayer);
            // Showing the stage layout for a 1920 by 1080 stage screen maps that screen to a slide
            // action for the selected slide.
            var screen = new SingleScreenArrangement(ScreenTargetType.Stage, new PhysicalDevice { Width = 1920, Height = 1080 });
            _editor.ShowStageLayoutToTargetScreenCommand.Execute(screen);
            Assert.Same(_editor.Slides[1], _manager.OutputConfiguration.StageScreenLayoutMap.Single(p => p.Key == screen).Value.SlideAction.Slide);
        }
    }
}
