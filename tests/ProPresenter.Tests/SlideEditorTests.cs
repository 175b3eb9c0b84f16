using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pro.Common.Mathematics;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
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
    /// <summary>The presentation editor as MainLayoutVM builds it and opens it (EditPresentation: mode, presentation, first slide).</summary>
    public class SlideEditorTests
    {
        private readonly CoreManager _manager;
        private readonly Editor _editor;

        /// <summary>Reaches the protected slide stepping that next/previous use beneath the keyboard.</summary>
        private class Editor : PresentationEditorVM
        {
            public Editor(IEditorService service) : base(service)
            {
            }

            public static CustomSlide Step(IEnumerable<CustomSlide> slides, CustomSlide from, bool forward) => GetSlideAtOffset(slides, from, forward);
        }

        private class ImageClipboard : IClipboardProvider
        {
            public bool ContainsData<T>() => false;
            public bool ContainsImage() => true;
            public IEnumerable<T> GetData<T>() => null;
            public void SetData<T>(T data) => throw new NotSupportedException();
            public string GetImage() => "clip.png";
        }

        public SlideEditorTests()
        {
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "slideeditor-" + Guid.NewGuid()));
            _manager = new CoreManager(new ProCoreInstance(null));
            _editor = new Editor(new EditorService(_manager, new ssAPIOutput(_manager), new PasteStrategy()));
        }

        private static CustomPresentation Presentation(int slides)
        {
            var presentation = new CustomPresentation();
            Enumerable.Range(0, slides).ToList().ForEach(_ => presentation.AddCue());
            return presentation;
        }

        private CustomPresentation Open(int slides, EditMode mode = EditMode.Presentation)
        {
            var presentation = Presentation(slides);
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
            Assert.Equal(3, slides.Count);
            Assert.Single(_editor.CueGroupKeys);
            Assert.Same(slides[0], _editor.SelectedSlide);

            _editor.SelectSlideByIndexCommand.Execute(3);
            Assert.Same(slides[2], _editor.SelectedSlide);
            _editor.SelectAllSlidesCommand.Execute(null);
            Assert.Equal(3, _editor.SelectedSlides.Count);
            Assert.Same(slides[2], Editor.Step(slides, slides[1], true));
            Assert.Same(slides[0], Editor.Step(slides, slides[1], false));
        }

        [Fact]
        public void SlidesAddCopyPasteDeleteMoveAndApplyTemplate_EachOneUndoStep()
        {
            var presentation = Open(2);
            var template = new TemplateSlide();
            template.Elements.Add(new RectangleShape { Name = "Title" });
            _editor.AddCommand.Execute(template);
            Assert.Equal(3, _editor.Slides.Count);
            Assert.Equal("Title", _editor.SelectedSlide.Elements.Single().Name);
            presentation.UndoStack.Undo();
            Assert.Equal(2, _editor.Slides.Count);

            var first = _editor.Slides[0];
            _editor.SelectSlide(first);
            _editor.DuplicateCommand.Execute(null);
            Assert.Equal(3, _editor.Slides.Count);
            _editor.CutCommand.Execute(null);
            Assert.Equal(2, _editor.Slides.Count);
            presentation.UndoStack.Undo();
            Assert.Equal(3, _editor.Slides.Count);

            var last = _editor.Slides.Last();
            _editor.MoveSlidesCommand.Execute(new DragDropCommandParameters<CustomSlide, PresentationBase> { Items = new[] { first }, TargetItem = last });
            Assert.Same(first, _editor.Slides.Last());
            presentation.UndoStack.Undo();
            Assert.Same(first, _editor.Slides.First());

            _editor.SelectSlide(first);
            _editor.ApplyTemplateToSelectedSlidesCommand.Execute(template);
            Assert.Equal("Title", first.Elements.Single().Name);
        }

        [Fact]
        public void SlidesPasteIntoAnotherPresentation_AfterTheSelection()
        {
            Open(2);
            _editor.SelectAllSlidesCommand.Execute(null);
            _editor.CopyCommand.Execute(null);
            var names = _editor.Slides.Select(s => s.ID).ToList();

            var other = Open(1);
            Assert.True(_editor.PasteCommand.CanExecute(null));
            _editor.PasteCommand.Execute(null);
            Assert.Equal(3, _editor.Slides.Count);
            Assert.Equal(2, _editor.SelectedSlides.Count);
            Assert.DoesNotContain(_editor.Slides, s => names.Contains(s.ID));
            other.UndoStack.Undo();
            Assert.Single(_editor.Slides);
        }

        [Fact]
        public void ElementsAddHideLockCopyPasteDuplicateOrderDelete_AndUndo()
        {
            var presentation = Open(1, EditMode.Stage);
            var slide = _editor.SelectedSlide;
            // AddShapeCommand names WPF's Colors (black fill on stage layouts), so the shape goes in as it would
            var shape = (RectangleShape)ElementHelper.ConstructShape(ShapeType.Rectangle, slide.Size);
            slide.AddElement(shape);
            _editor.SelectElementCommand.Execute(shape);
            Assert.Same(shape, Assert.Single(_editor.SelectedSlideElements));

            _editor.HideElementsCommand.Execute(null);
            _editor.LockElementsCommand.Execute(null);
            Assert.True(shape.IsHidden && shape.IsLocked && _editor.IsHidden && _editor.IsLocked);
            _editor.LockElementsCommand.Execute(null);

            _editor.CopyElementsCommand.Execute(null);
            _editor.PasteElementsCommand.Execute(null);
            _editor.DuplicateElementsCommand.Execute(null);
            Assert.Equal(3, slide.Elements.Count);
            var duplicate = (SlideElementBase)slide.Elements[2];
            Assert.Equal(shape.Position + new Vector2<double>(20), duplicate.Position);

            _editor.SendToBackElementsCommand.Execute(null);
            Assert.Same(duplicate, slide.Elements[0]);
            _editor.DeleteElementsCommand.Execute(null);
            Assert.Equal(2, slide.Elements.Count);
            presentation.UndoStack.Undo();
            Assert.Same(duplicate, slide.Elements[0]);

            _editor.OverlayEditCommand.Execute(shape);
            Assert.Same(shape, _editor.OverlayEditorVM.Element);
        }

        [Fact]
        public void SplitsTextAtTheCaretToANewSlide_AndFitsTheShapeToItsText()
        {
            var presentation = Presentation(1);
            var slide = (CustomSlide)presentation.ArrangementGroups[0].Cues[0].SlideAction.Slide;
            var text = new RectangleShape { Text = "Hello World", IsEditModeActive = true };
            slide.AddElement(text);
            _editor.EditMode = EditMode.Presentation;
            _editor.Presentation = presentation;
            _editor.SelectSlide(slide);
            _editor.SelectElementCommand.Execute(text);
            text.EditTextbox = new EditTextbox(text.Text);
            text.EditTextbox.Select(6, 0);

            _editor.BreakTextToNewSlideCommand.Execute(null);
            Assert.Equal(2, _editor.Slides.Count);
            Assert.Equal("Hello ", text.Text.AllText);
            Assert.Same(_editor.Slides[1], _editor.SelectedSlide);
            Assert.Equal("World", _editor.SelectedSlide.Elements.OfType<ClosedBezierPath>().Single().Text.AllText);
            presentation.UndoStack.Undo();
            Assert.Single(_editor.Slides);

            _editor.FitToTextCommand.Execute(text);
            var fontSize = text.Text.Attributes.RunSettings.FontSize;
            Assert.Equal(new Vector2<double>(11 * fontSize * 0.55 + fontSize / 2, fontSize * 1.2 + fontSize / 2), text.Size);
        }

        [Fact]
        public void PenDrawsAnOpenPathIntoTheSlide_PointsRemovableAboveTheFewest()
        {
            Open(1, EditMode.Stage);
            _editor.ActivatePenCommand.Execute(null);
            var pen = Assert.IsType<OpenBezierPathPen>(_editor.ActivePen);
            pen.AddPoint(new Vector2<double>(100, 100));
            var first = _editor.PenHelperText;
            pen.AddPoint(new Vector2<double>(300, 200));
            pen.AddPoint(new Vector2<double>(500, 100));
            Assert.NotEqual(first, _editor.PenHelperText);

            var path = Assert.IsType<OpenBezierPath>(pen.Complete(_editor.SelectedSlide));
            Assert.Same(path, Assert.Single(_editor.SelectedSlide.Elements));
            Assert.Equal(new Vector2<double>(400, 100), path.Size);
            _editor.SelectElementCommand.Execute(path);
            Assert.True(_editor.RemovePointCommand.CanExecute(path.Points[1]));
            _editor.RemovePointCommand.Execute(path.Points[1]);
            Assert.False(_editor.RemovePointCommand.CanExecute(path.Points[1]));
        }

        [Fact]
        public void GuidesZoomAndGridPersistInTheEditorPreferences()
        {
            Open(1);
            var guides = _editor.GuidelinesEnabled;
            _editor.ToggleAllGuidelinesCommand.Execute(null);
            _editor.ChangeZoomFactorCommand.Execute(1.5);
            _editor.CanvasGridSpacing = 25;

            var saved = EditorPreferences.Load();
            Assert.NotEqual(guides, saved.ShowEdgeAlignmentGuidelines);
            Assert.Equal(1.5, saved.ZoomFactor);
            Assert.False(saved.ScaleToFit);
            Assert.Equal(25, saved.CanvasGridSpacing);
        }

        [Fact]
        public void SelectedSlideGoesLive_AndStageLayoutToItsScreen()
        {
            Open(2);
            _editor.SelectSlide(_editor.Slides[1]);
            _editor.TriggerSelectedSlideCommand.Execute(null);
            Assert.Equal(_editor.Slides[1].ID, _manager.ProCore.SlideLayer);

            var screen = new SingleScreenArrangement(ScreenTargetType.Stage, new PhysicalDevice { Width = 1920, Height = 1080 });
            _editor.ShowStageLayoutToTargetScreenCommand.Execute(screen);
            Assert.Same(_editor.Slides[1], _manager.OutputConfiguration.StageScreenLayoutMap.Single(p => p.Key == screen).Value.SlideAction.Slide);
        }

        [Fact]
        public void ClipboardImageBecomesAnImageElement()
        {
            var image = Assert.IsType<RectangleShape>(Assert.Single(new PasteStrategy(new ImageClipboard()).GetPastableItems()));
            Assert.EndsWith("clip.png", ((MediaFill)image.Fill).Media.SourceFile.FullPath);
        }
    }
}
