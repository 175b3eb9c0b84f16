/*
 * Exercises the shape inspector over a slide editor built the way the class summary describes,
 * checking that each inspector setting reaches every selected element and how many undo commits
 * each one makes. The constructor opens a one-slide presentation and keeps the editor's selection
 * collection, its selected slide and its inspector. Tests add rectangles to that slide, put them
 * in the selection, then set inspector properties or run its commands and read the elements back.
 * Undo is read from the slide's own stack, and a stub media provider hands a fixed media object to
 * the media fill command.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Pro.Common.Components.Reversibility;
using Pro.Common.Mathematics;
using Pro.DO.Storage;
using Pro.Editor;
using ProPresenter.Controller;
using ProPresenter.Controller.Outputs;
using ProPresenter.DO;
using ProPresenter.DO.LiveVideo;
using ProPresenter.DO.Media;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Custom.Elements.Fills;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;
using ProPresenter.DO.Slide.Custom.Elements.Strokes;
using ProPresenter.DO.Slide.Links;
using ProPresenter.ViewModels;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>The shape inspector and its visibility link, from the slide editor as MainLayoutVM builds it (colours need WPF: not set here).</summary>
    public class ShapeInspectorTests
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this manager is built before the
        /// base folder below is changed.
        /// </summary>
        private readonly CoreManager _manager = new CoreManager(new ProCoreInstance(null));
        private readonly ObservableCollection<ICanvasElement> _selected;
        private readonly CustomSlide _slide;
        private readonly ShapeInspectorVM _vm;

        public ShapeInspectorTests()
        {
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "shape-" + Guid.NewGuid()));
            // The editor service gets its own ssAPIOutput over the same manager.
            var editor = new PresentationEditorVM(new EditorService(_manager, new ssAPIOutput(_manager), new PasteStrategy())) { EditMode = EditMode.Presentation };
            var presentation = new CustomPresentation();
            presentation.AddCue();
            editor.Presentation = presentation;
            editor.SelectSlide(editor.Slides[0]);
            (_selected, _slide, _vm) = (editor.SelectedCanvasElements, editor.SelectedSlide, (ShapeInspectorVM)editor.ShapeInspectorVM);
        }

        /// <summary>
        /// The selected slide's stack, where inspector changes commit.
        /// </summary>
        private UndoStack Undo => _slide.UndoStack;

        /// <summary>
        /// Adds a rectangle, 100 by 50 unless given, at the given spot on the slide without
        /// selecting it.
        /// </summary>
        private RectangleShape Add(double x, double y, double width = 100, double height = 50)
        {
            var shape = new RectangleShape { Position = new Vector2<double>(x, y), Size = new Vector2<double>(width, height) };
            _slide.AddElement(shape);
            return shape;
        }

        /// <summary>
        /// Edits the editor's own selection collection in place, the one taken alongside the
        /// inspector in the constructor, instead of replacing it.
        /// </summary>
        private void Select(params ICanvasElement[] elements)
        {
            _selected.Clear();
            elements.ToList().ForEach(_selected.Add);
        }

        [Fact]
        public void NamePositionSizeRotationOpacity_GoToEverySelectedElement_SizeKeepsItsAspect()
        {
            var a = Add(0, 0);
            var b = Add(300, 0);
            Select(a, b);
            _vm.ElementName = "Box";
            _vm.Left = 10;
            _vm.Top = 20;
            // With the aspect locked, a width of 200 on a 100 by 50 box scales the height to 100.
            _vm.IsAspectRatioLocked = true;
            _vm.Width = 200;
            _vm.Rotation = new Angle<double>(45);
            _vm.Opacity = 0.5;
            Assert.All(new[] { a, b }, e =>
            {
                Assert.Equal("Box", e.Name);
                Assert.Equal(new Vector2<double>(10, 20), e.Position);
                Assert.Equal(new Vector2<double>(200, 100), e.Size);
                Assert.Equal(45, e.Rotation.Degrees);
                Assert.Equal(0.5, e.Opacity);
            });
        }

        [Fact]
        public void LockHideFlipFeather_EachOneUndoCommit()
        {
            var a = Add(0, 0);
            Select(a);
            // Five settings make five commits: lock, hide, flip, feather on, feather radius.
            var before = Undo.Commits.Count;
            _vm.IsLocked = true;
            _vm.IsHidden = true;
            _vm.FlipHorizontally = true;
            _vm.FeatherEnabled = true;
            _vm.FeatherRadius = 0.2;
            Assert.True(a.IsLocked && a.IsHidden && a.Feather.IsEnabled);
            Assert.Equal(ElementFlipMode.Horizontal, a.FlipMode);
            Assert.Equal(before + 5, Undo.Commits.Count);
            // Undoing one at a time: the radius returns to 0.05, then feather goes off, then the
            // flip returns to None, while hide, the second commit, stays.
            Undo.Undo();
            Assert.Equal(0.05, a.Feather.Radius);
            Undo.Undo();
            Undo.Undo();
            Assert.Equal(ElementFlipMode.None, a.FlipMode);
            Assert.True(a.IsHidden);
        }

        [Fact]
        public void FillType_GradientSwapMediaLiveVideo_AndHiding()
        {
            var a = Add(0, 0);
            Select(a);
            _vm.FillType = FillType.Gradient;
            // Switching to gradient creates the gradient fill; swapping moves its start colour to
            // the end.
            var start = Assert.IsType<GradientColorFill>(a.Fill).StartColor;
            _vm.SwapGradientColorsCommand.Execute(null);
            Assert.Equal(start, ((GradientColorFill)a.Fill).EndColor);
            // The angle set through the inspector's Fill object is one commit; undo restores 0.
            _vm.Fill.Angle = 90.0;
            Assert.Equal(90, ((GradientColorFill)a.Fill).Angle);
            Undo.Undo();
            Assert.Equal(0, ((GradientColorFill)a.Fill).Angle);

            var media = new VisualMedia { MediaType = MediaType.Image };
            // The stub calls back at once with the image, so the media fill is in place when the
            // command returns.
            _vm.SetMediaProvider(new MediaProvider(media));
            _vm.CreateMediaFillCommand.Execute(null);
            Assert.Same(media, Assert.IsType<MediaFill>(a.Fill).Media);

            // The input is set directly on the live video fill, and the setup command raises
            // OpenLiveVideoSetup with that same input.
            _vm.UpdateFillCommand.Execute(FillType.LiveVideo);
            var input = new LiveVideoInput { Name = "Camera" };
            Assert.IsType<LiveVideoFill>(a.Fill).LiveVideo.LiveVideo.Input = input;
            LiveVideoInput opened = null;
            _vm.OpenLiveVideoSetup += i => opened = i;
            _vm.OpenSetupCommand.Execute(null);
            Assert.Same(input, opened);

            // Hiding the fill clears IsEnabled on the element's fill.
            _vm.IsFillVisible = false;
            Assert.False(a.Fill.IsEnabled);
        }

        [Fact]
        public void StrokeAndShadow()
        {
            var a = Add(0, 0);
            Select(a);
            // Stroke settings go straight to the element's stroke.
            _vm.IsStrokeVisible = true;
            _vm.StrokeStyle = StrokeStyle.Dash;
            _vm.StrokeThickness = 4;
            Assert.True(a.Stroke.IsEnabled);
            Assert.Equal((StrokeStyle.Dash, 4.0), (a.Stroke.Style, a.Stroke.StrokeThickness));
            _vm.IsShadowVisible = true;
            _vm.ShadowType = ShadowType.Glow;
            ((dynamic)_vm.Shadow).Radius = 12.0;
            // Undoing the last change, the radius, gives back 10.
            Assert.Equal((ShadowType.Glow, 12.0, true), (a.Shadow.Type, a.Shadow.Radius, a.Shadow.IsEnabled));
            Undo.Undo();
            Assert.Equal(10, a.Shadow.Radius);
        }

        [Fact]
        public void AlignAndDistribute_OneUndoCommitEach_OneElementAlignsToTheSlide()
        {
            var a = Add(0, 0);
            var b = Add(200, 300);
            var c = Add(1000, 600, 200);
            Select(a, b, c);
            // Top alignment moves all three to the smallest Y, which is 0.
            _vm.AlignCommand.Execute(AlignmentType.Top);
            Assert.All(new[] { a, b, c }, e => Assert.Equal(0, e.Position.Y));
            var before = Undo.Commits.Count;
            // Distribution keeps the outer edges at 0 and 1200; widths 100, 100 and 200 leave 800,
            // so each gap is 400, putting b at 500 and c at 1000, all in one commit.
            _vm.DistributeCommand.Execute(DistributionType.Horizontal);
            Assert.Equal(new[] { 0.0, 500, 1000 }, new[] { a, b, c }.Select(e => e.Position.X));
            Assert.Equal(before + 1, Undo.Commits.Count);
            Undo.Undo();
            Assert.Equal(200, b.Position.X);

            Select(a);
            // With one element selected, centring uses the slide: (slide width − 100) / 2 = 910
            // for a 1920-wide slide.
            _vm.AlignCommand.Execute(AlignmentType.Center);
            Assert.Equal(910, a.Position.X);
        }

        [Fact]
        public void ZOrder_MovesTheSelection_AndUndoes()
        {
            var a = Add(0, 0);
            var b = Add(0, 0);
            var c = Add(0, 0);
            Select(a);
            // Bringing a to the top moves it to the end of Elements; undo puts it first again.
            _vm.ChangeZOrderCommand.Execute(ZOrderDirection.BringToTop);
            Assert.Equal(new SlideElement[] { b, c, a }, _slide.Elements);
            Undo.Undo();
            Assert.Equal(new SlideElement[] { a, b, c }, _slide.Elements);
        }

        [Fact]
        public void UnlockAll()
        {
            var a = Add(0, 0);
            var b = Add(0, 0);
            // Nothing is selected; the command still unlocks every element on the slide.
            a.IsLocked = b.IsLocked = true;
            Assert.True(_vm.UnlockAllCommand.CanExecute(null));
            _vm.UnlockAllCommand.Execute(null);
            Assert.DoesNotContain(_slide.Elements, e => e.IsLocked);
        }

        [Fact]
        public void VisibilityLink_ConditionsOnLiveState_TheLastConditionStays()
        {
            var a = Add(0, 0);
            var title = Add(0, 0);
            Select(a);
            var vis = (VisibilityLinkVM)_vm.VisibilityLinkVM;
            var before = Undo.Commits.Count;
            // Enabling the link and setting the criterion are two commits; after the add, two
            // conditions exist for the countdown links.
            vis.IsVisibilityLinkEnabled = true;
            vis.Criterion = VisibilityCriterion.Any;
            Assert.Equal(before + 2, Undo.Commits.Count);
            vis.AddConditionCommand.Execute(null);
            vis.SetVideoCountdownVisibilityLinkCommand.Execute(vis.Conditions[0]);
            vis.SetAudioCountdownVisibilityLinkCommand.Execute(vis.Conditions[1]);
            // With Any and no media playing neither countdown condition holds, so the element is
            // hidden; playing on the Video layer shows it and stopping hides it again.
            Assert.False(a.VisibilityLink.IsVisible);
            var video = new ResourceAddress(ProLayerIndex.Video, Guid.NewGuid());
            _manager.ProCore.PlayMedia(video, null, "clip.mp4");
            Assert.True(a.VisibilityLink.IsVisible);
            _manager.ProCore.StopMedia(ProLayerIndex.Video);
            Assert.False(a.VisibilityLink.IsVisible);

            // After one condition is removed the remaining one is relinked to the title element,
            // and that last condition cannot be removed.
            vis.RemoveConditionCommand.Execute(vis.Conditions[0]);
            vis.SetElementVisibilityLinkCommand.Execute((vis.Conditions[0], (SlideElementBase)title));
            Assert.IsType<ElementLinkedVisibilityObject>(Assert.Single(vis.Conditions).LinkedObject);
            Assert.False(vis.CanRemoveCondition);
            Assert.False(vis.RemoveConditionCommand.CanExecute(vis.Conditions[0]));
        }

        private class MediaProvider : IMediaProvider
        {
            private readonly MediaBase _media;

            public MediaProvider(MediaBase media) => _media = media;

            /// <summary>
            /// Calls back synchronously with the stored media.
            /// </summary>
            public void GetMedia(Action<MediaBase> mediaCallback) => mediaCallback(_media);

            /// <summary>
            /// Ignores the file list and hands back the same media.
            /// </summary>
            public void GetMedia(System.Collections.Generic.IEnumerable<string> files, Action<MediaBase> mediaCallback) => GetMedia(mediaCallback);
        }
    }
}
