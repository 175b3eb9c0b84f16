/*
 * Drives PresentationEditorVM and MenuLayoutVM together as EditPresentation would, both bound to
 * the open presentation's UndoStack, so edits made in the editor are undone and redone from the
 * menu. The constructor builds a CoreManager in a fresh base folder, a CaptureController made
 * without its constructor, the menu, and the editor with its EditorService. Open makes a
 * presentation with the requested number of slides, sets the mode and then the presentation,
 * selects the first slide and hands the presentation's stack to the menu. Later tests check slide
 * moves and deletes, inspector tabs, background undo, cut and paste, new shapes and the ruler
 * setting.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Pro.Common.Mathematics;
using Pro.Registration;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Export;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;
using ProPresenter.UI;
using ProPresenter.UI.SlideEditor;
using ProPresenter.UI.Thumbnails;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Capture;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    // MainLayoutVM opens the editor through EditPresentation, which reads the show view (PresentationVM, WPF):
    // here the editor and the menu are handed the presentation and its stack as EditPresentation hands them.
    public class PresentationEditorTests : IDisposable
    {
        private readonly MenuLayoutVM _menu;
        private readonly PresentationEditorVM _editor;

        public PresentationEditorTests()
        {
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "presentationeditor-" + Guid.NewGuid()));
            var manager = new CoreManager(new ProCoreInstance(null));
            // The constructor is skipped, so the only state is the _capture field, set here to the
            // manager.
            var capture = RuntimeHelpers.GetUninitializedObject(typeof(CaptureController));
            capture.GetType().GetField("_capture", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(capture, manager);
            _menu = new MenuLayoutVM(manager, (CaptureController)capture, InlineType.MainView, new RegistrationClient());
            // The editor gets its own EditorService on the same manager, with an ssAPIOutput and a
            // PasteStrategy.
            _editor = new PresentationEditorVM(new EditorService(manager, new ssAPIOutput(manager), new PasteStrategy()));
        }

        // The menu shows an export's progress in a WPF window: no other test's export may reach it.
        public void Dispose() => ExportPrompt.SetExportStarted(null);

        // As EditPresentation: the mode (ShowEditorCommand hands `default`), the presentation, its first slide, the menu's stack.
        private CustomPresentation Open(int slides, EditMode mode = default)
        {
            var presentation = new CustomPresentation();
            // Each AddCue adds one slide, so Open(2) yields two.
            Enumerable.Range(0, slides).ToList().ForEach(_ => presentation.AddCue());
            _editor.EditMode = mode;
            _editor.Presentation = presentation;
            _editor.SelectSlide(_editor.Slides.First());
            _menu.ActiveUndoStack = presentation.UndoStack;
            return presentation;
        }

        [Fact]
        public void ShownEditorEditsThePresentation_TheMenuUndoesAndRedoes_DragCopiesAndDeletes()
        {
            Open(2);
            var (first, second) = (_editor.Slides[0], _editor.Slides[1]);
            Assert.Equal(EditMode.Presentation, _editor.EditMode);
            // With the first slide selected there is no previous slide but there is a next one.
            Assert.True(_editor.BreakTextToNewSlideCommand.CanExecute(null));
            Assert.False(_editor.MovePreviousSlideCommand.CanExecute(null));
            Assert.True(_editor.MoveNextSlideCommand.CanExecute(null));

            // A copy drag of the first slide onto the second appends the copy at the end with a
            // new ID and leaves the first two in place.
            _editor.MoveSlidesCommand.Execute(new DragDropCommandParameters<CustomSlide, PresentationBase> { Items = new[] { first }, TargetItem = second, Copy = true });
            Assert.Equal(3, _editor.Slides.Count);
            var copy = _editor.Slides[2];
            Assert.Equal((first, second), (_editor.Slides[0], _editor.Slides[1]));
            Assert.NotEqual(first.ID, copy.ID);

            // One undo removes the copy and one redo brings it back.
            _menu.UndoCommand.Execute(null);
            Assert.Equal(new[] { first, second }, _editor.Slides);
            _menu.RedoCommand.Execute(null);
            Assert.Equal(3, _editor.Slides.Count);

            // A deleted slide hands the selection to the one before it, or else after it.
            _editor.SelectSlide(second);
            // Deleting the second slide selects the first; deleting that selects the only slide
            // left, the copy.
            _editor.DeleteCommand.Execute(null);
            Assert.Same(first, _editor.SelectedSlide);
            _editor.DeleteCommand.Execute(null);
            Assert.Equal(new[] { _editor.Slides.Single() }, _editor.SelectedSlides);
            // Undoing one delete brings back two slides with the first selected.
            _menu.UndoCommand.Execute(null);
            Assert.Equal((2, first), (_editor.Slides.Count, _editor.SelectedSlide));
        }

        [Fact]
        public void NewSlideLandsAfterTheSelectedOne()
        {
            // The show view's new slide (PresentationVM.AddSlide) hands AddCue its last selected slide as the editor does.
            Open(3);
            // With the first of three slides selected, the new slide goes in at index 1 and
            // becomes the selection.
            _editor.AddCommand.Execute(null);
            Assert.Equal((4, _editor.Slides[1]), (_editor.Slides.Count, _editor.SelectedSlide));
        }

        [Fact]
        public void InspectorsOfTheMode_StageLayoutOrDocumentSlideAndBuild()
        {
            // Stage mode offers only the stage layout tab.
            Open(1, EditMode.Stage);
            Assert.Equal((InspectorTab.StageLayout, InspectorTab.StageLayout), (_editor.AvailableInspectorTabs, _editor.SelectedInspectorTab));

            // The default mode offers Document and Slide, with Document selected; selecting an
            // element adds Build.
            Open(1);
            Assert.Equal((InspectorTab.Document | InspectorTab.Slide, InspectorTab.Document), (_editor.AvailableInspectorTabs, _editor.SelectedInspectorTab));
            var text = new ClosedBezierPath();
            _editor.SelectedSlide.AddElement(text);
            _editor.SelectElementCommand.Execute(text);
            Assert.True(_editor.AvailableInspectorTabs.HasFlag(InspectorTab.Build));
        }

        [Fact]
        public void DocumentBackground_IsOneUndoStep_SavedAndShown()
        {
            var presentation = Open(1);
            // Adding the presentation to a library gives it a source file, so the changes below
            // are saved to disk.
            new Library("Songs").Add(presentation);
            var raised = false;
            _editor.PropertyChanged += (s, e) => raised |= e.PropertyName == nameof(_editor.UseSecondaryBackground);

            // Two changes, two undo steps: the first undo reverts the color, the second turns the
            // background off again.
            _editor.UseSecondaryBackground = true;
            presentation.BackgroundColor = new Pro.Common.Utility.ColorValue(255, 10, 20, 30);
            // The file read back already holds both changes.
            var saved = PresentationFile.Read(presentation.SourceFile.Path);
            Assert.Equal((true, presentation.BackgroundColor), (saved.UseBackgroundColor, saved.BackgroundColor));
            Assert.True(raised);
            _menu.UndoCommand.Execute(null);
            _menu.UndoCommand.Execute(null);
            Assert.False(presentation.UseBackgroundColor);
        }

        [Fact]
        public void CutElementPastesBack_AndTheCutUndoes()
        {
            var presentation = Open(1, EditMode.Stage);
            var slide = _editor.SelectedSlide;
            // The shape is sized for the slide it goes on.
            var shape = (RectangleShape)ElementHelper.ConstructShape(ShapeType.Rectangle, slide.Size);
            slide.AddElement(shape);
            _editor.SelectElementCommand.Execute(shape);

            // The cut empties the slide and the paste adds a new rectangle with a new ID; two
            // undos revert the paste and then the cut, returning the original instance.
            _editor.CutElementsCommand.Execute(null);
            Assert.Empty(slide.Elements);
            _editor.PasteElementsCommand.Execute(null);
            var pasted = Assert.IsType<RectangleShape>(Assert.Single(slide.Elements));
            Assert.NotEqual(shape.ID, pasted.ID);
            presentation.UndoStack.Undo();
            presentation.UndoStack.Undo();
            Assert.Same(shape, Assert.Single(slide.Elements));
        }

        [Fact]
        public void NewShapesAreShapedForTheSlide_BeneathAddShape()
        {
            // AddShapeCommand places the shape through AddElement, whose body names WPF's Colors.
            var size = new Vector2<double>(1920, 1080);
            // For a 1920×1080 slide the text shape is 1536×270, four fifths of the width and a
            // quarter of the height.
            var shapes = new[] { ShapeType.Rectangle, ShapeType.RoundedRectangle, ShapeType.Ellipse, ShapeType.Text }.Select(t => ElementHelper.ConstructShape(t, size)).ToList();
            Assert.Equal(new[] { typeof(RectangleShape), typeof(RoundedRectangleShape), typeof(EllipseShape), typeof(TextShape) }, shapes.Select(s => s.GetType()));
            Assert.All(shapes, s => Assert.True(s.AutoPosition));
            Assert.Equal(new Vector2<double>(1536, 270), shapes[3].Size);
        }

        [Fact]
        public void RulerFromTheMenuShowsInTheEditor_AndPersists()
        {
            var raised = false;
            _editor.PropertyChanged += (s, e) => raised |= e.PropertyName == nameof(_editor.IsRulerVisible);
            // Flips whatever the saved value is, so the test holds either way.
            var shown = !_menu.IsRulerVisible;
            _menu.IsRulerVisible = shown;
            Assert.True(raised && _editor.IsRulerVisible == shown);
            // The menu's change is saved to EditorPreferences, and a change made in the editor
            // reaches the menu as well.
            Assert.Equal(shown, EditorPreferences.Load().ShowRuler);
            _editor.IsRulerVisible = !shown;
            Assert.Equal(!shown, _menu.IsRulerVisible);
        }
    }
}
