/*
 * Exercises the slide editor's service and paste strategy against a core built with a null
 * argument. The tests cover what pastes in each edit mode, how triggered slides, web fills and
 * stage layouts reach the core and output configuration, and how element z order moves. They also
 * cover outside media being copied into the media folder and editor preferences persisting.
 * Several tests write to the shared clipboard first and then query the paste strategy. The image
 * test instead injects its own clipboard.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pro.Common.Mathematics;
using Pro.DO.Storage;
using Pro.UI.Utility;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Preferences;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;
using ProPresenter.DO.Slide.Links;
using ProPresenter.UI;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>The editor's service, clipboard rule and media import, built as MainLayoutVM builds them.</summary>
    public class EditorTests
    {
        private readonly CoreManager _manager;
        /// <summary>
        /// Each paste test sets this service's paste strategy to an edit mode before asking it
        /// anything.
        /// </summary>
        private readonly EditorService _service;

        /// <summary>
        /// Reports only an image and no typed data, so a paste must take the image path; writing to
        /// it throws.
        /// </summary>
        private class ImageClipboard : IClipboardProvider
        {
            public bool ContainsData<T>() => false;
            public bool ContainsImage() => true;
            public IEnumerable<T> GetData<T>() => null;
            public void SetData<T>(T data) => throw new NotSupportedException();
            public string GetImage() => "clip.png";
        }

        public EditorTests()
        {
            // Each instance gets its own base folder so media assets and saved preferences don't
            // carry between tests.
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "editor-" + Guid.NewGuid()));
            _manager = new CoreManager(new ProCoreInstance(null));
            _service = new EditorService(_manager, new ssAPIOutput(_manager), new PasteStrategy());
        }

        [Fact]
        public void CopiedElementsPasteAsCopies_AndCcliTextOnlyInLinkMode()
        {
            // The shape carries text and a size so the pasted copy can be compared field by field.
            var shape = new ClosedBezierPath { Name = "Title", Text = "Hello", Size = new Vector2<double>(100, 50) };
            var ccli = new ClosedBezierPath { Name = "CCLI" };
            // Linking its text to a CCLI object makes this the element that only link mode pastes.
            ccli.TextLink.LinkedObject = new CCLITextLinkedObject();
            new ClipboardProvider().SetData(new SlideElementBase[] { shape, ccli });

            var strategy = _service.PasteStrategy;
            strategy.EditMode = EditMode.Text;
            Assert.True(strategy.CanPasteElements());
            // In text mode only the plain shape comes back, as a new object with a new ID but the
            // same text and size.
            var pasted = strategy.GetPastableItems().Cast<ClosedBezierPath>().ToList();

            var copy = Assert.Single(pasted);
            Assert.Equal("Hello", copy.Text.AllText);
            Assert.Equal(shape.Size, copy.Size);
            Assert.NotEqual(shape.ID, copy.ID);
            Assert.NotSame(shape, copy);

            strategy.EditMode = EditMode.Link;
            // In link mode the CCLI element can be pasted too, so both elements come back.
            Assert.Equal(2, strategy.GetPastableItems().Count());
        }

        [Fact]
        public void SlidesOfElementsPasteIntoAnotherList_WhenEveryElementIsPasteable()
        {
            var element = new ClosedBezierPath { Name = "A" };
            ClipboardManagerHelper.CopyFromCollection(new SlideElementBase[] { element });
            var strategy = _service.PasteStrategy;
            strategy.EditMode = EditMode.Behavior;

            // This holds while every clipboard item is an element; once a string is copied
            // instead, the check fails.
            Assert.True(strategy.CanPasteSlides<SlideElementBase>(e => new[] { e }));
            ClipboardManagerHelper.CopyFromCollection(new[] { "not an element" });
            Assert.False(strategy.CanPasteSlides<SlideElementBase>(e => new[] { e }));
        }

        [Fact]
        public void TriggerSelectedSlide_ShowsItOnTheSlideLayer_DisabledOnlyWhenOverridden()
        {
            // The slide is disabled, so whether it shows depends only on TriggerSlide's second
            // argument.
            var slide = new ArrangedCue(new SlideCue(), null) { IsEnabled = false };
            slide.Source.SlideAction.Slide = new CustomSlide();

            // With false the slide layer doesn't get this slide; with true it is shown although
            // disabled.
            _service.TriggerSlide(slide, false, true);
            Assert.NotEqual(slide.Source.SlideAction.Slide.ID, _manager.ProCore.SlideLayer);

            _service.TriggerSlide(slide, true, true);
            Assert.Equal(slide.Source.SlideAction.Slide.ID, _manager.ProCore.SlideLayer);
        }

        [Fact]
        public void WebFillIsDrawnAtTheElementSize_AndStageLayoutGoesToTheScreen()
        {
            // The core records the fill under its URL at the size passed in.
            _service.DrawWebFill(new HTMLFill { Url = "https://example.org" }, new Vector2<double>(640, 360));
            Assert.Equal((640.0, 360.0), _manager.ProCore.WebFills["https://example.org"]);

            var screen = new SingleScreenArrangement(ScreenTargetType.Stage, new PhysicalDevice { Width = 1920, Height = 1080 });
            var layout = new SlideCue { Name = "Lyrics" };
            // Assigning a layout maps the stage screen to it in the output configuration; the
            // service's masks are that configuration's own.
            _service.AssignStageScreen(screen, layout);
            Assert.Same(layout, _manager.OutputConfiguration.StageScreenLayoutMap.Single(p => p.Key == screen).Value);
            Assert.Same(_manager.OutputConfiguration.Masks, _service.Masks);
        }

        [Fact]
        public void ZOrderMovesTheSelectionUpAndDownTheStack()
        {
            var slide = new CustomSlide();
            var (a, b, c, d) = (new ClosedBezierPath(), new ClosedBezierPath(), new ClosedBezierPath(), new ClosedBezierPath());
            new SlideElementBase[] { a, b, c, d }.ToList().ForEach(slide.Elements.Add);

            // The list runs bottom to top: BringUp moves a and b together one place past c, giving
            // c, a, b, d.
            ElementOrdonnance.ChangeElementZOrder(slide.Elements, new[] { a, b }, ZOrderDirection.BringUp);
            Assert.Equal(new SlideElementBase[] { c, a, b, d }, slide.Elements);
            // BringToTop moves c to the end, the top of the stack: a, b, d, c.
            ElementOrdonnance.ChangeElementZOrder(slide.Elements, new[] { c }, ZOrderDirection.BringToTop);
            Assert.Equal(new SlideElementBase[] { a, b, d, c }, slide.Elements);
            // MoveDown swaps d with b below it: a, d, b, c.
            ElementOrdonnance.ChangeElementZOrder(slide.Elements, new[] { d }, ZOrderDirection.MoveDown);
            Assert.Equal(new SlideElementBase[] { a, d, b, c }, slide.Elements);
            // MoveToBottom puts b and c first, keeping their order: b, c, a, d.
            ElementOrdonnance.ChangeElementZOrder(slide.Elements, new[] { b, c }, ZOrderDirection.MoveToBottom);
            Assert.Equal(new SlideElementBase[] { b, c, a, d }, slide.Elements);
        }

        [Fact]
        public void ClipboardImageBecomesAnImageElement()
        {
            // The clipboard image becomes a single rectangle whose media fill points at that file.
            var image = Assert.IsType<RectangleShape>(Assert.Single(new PasteStrategy(new ImageClipboard()).GetPastableItems()));
            Assert.EndsWith("clip.png", ((MediaFill)image.Fill).Media.SourceFile.FullPath);
        }
        [Fact]
        public void DroppedAndPastedOutsideMediaIsCopiedIntoTheMediaFolder()
        {
            // The first slide of a new presentation is selected so imported media has a slide to
            // land on.
            var editor = new PresentationEditorVM(_service) { EditMode = EditMode.Stage, Presentation = new CustomPresentation() };
            editor.SelectSlide(editor.Slides.First());
            string Image(string name)
            {
                // A GUID prefix keeps each file unique in the temp folder, outside the media
                // folder.
                var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + name);
                File.WriteAllBytes(path, new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 2, 128, 0, 0, 1, 104 });
                return path;
            }

            // The element then goes in through AddElement, which names WPF's Colors: here only the import is seen.
            editor.ImportMediaCommand.Execute((new[] { new FileInfo(Image("drop.png")) }, new Vector2<double>(100, 100)));
            // The leading wildcard allows a prefix on the copied name; exactly one copy must be in
            // the media assets folder.
            Assert.Single(Directory.GetFiles(CommonPaths.MediaAssets, "*drop.png"));

            // A pasted element whose fill still points outside the media folder must be copied in
            // the same way.
            new ClipboardProvider().SetData(new SlideElementBase[] { new RectangleShape { Fill = new MediaFill { Media = new VisualMedia(new RelativePath(Image("pasted.png"), false)) } } });
            editor.PasteElementsCommand.Execute(null);
            Assert.Single(Directory.GetFiles(CommonPaths.MediaAssets, "*pasted.png"));
        }

        [Fact]
        public void GuidesZoomAndGridPersistInTheEditorPreferences()
        {
            var editor = new PresentationEditorVM(_service);
            // The starting state is kept so the test can check that the toggle inverted it.
            var guides = editor.GuidelinesEnabled;
            editor.ToggleAllGuidelinesCommand.Execute(null);
            editor.ChangeZoomFactorCommand.Execute(1.5);
            editor.CanvasGridSpacing = 25;

            // Load reads the saved preferences back, so every change must already have been
            // written. Zooming to 1.5 also turns scale to fit off.
            var saved = EditorPreferences.Load();
            Assert.NotEqual(guides, saved.ShowEdgeAlignmentGuidelines);
            Assert.Equal((1.5, false, 25.0), (saved.ZoomFactor, saved.ScaleToFit, saved.CanvasGridSpacing));
        }
    }
}
