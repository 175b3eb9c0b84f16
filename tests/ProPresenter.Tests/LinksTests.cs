/*
 * Drives the text and fill link view models of a PresentationEditorVM with one selected shape. It
 * checks what each link kind stores on the shape, the live text or colour it gives, and how many
 * undo commits it makes. The shape carries its own UndoStack, so every commit from the view models
 * lands there and Undo reads it. Tests that move global state put it back: Clock.Now in Dispose,
 * and the default colour triggers at the end of their test.
 */
using System;
using System.IO;
using Pro.Common.Components.Reversibility;
using Pro.Common.Time;
using Pro.DO.Storage;
using Pro.Localization;
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.Timer;
using ProPresenter.ViewModels;
using ProPresenter.ViewModels.Editor.Links;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>The links, through the slide editor's TextLinkVM and its shape inspector's FillLinkVM (their kind lists are WPF collections: not read here).</summary>
    public class LinksTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "links-" + Guid.NewGuid());
        /// <summary>
        /// Its own undo stack receives every commit made by link changes in these tests.
        /// </summary>
        private readonly ClosedBezierPath _shape = new ClosedBezierPath { Name = "Shape", UndoStack = new UndoStack() };
        private readonly TextLinkVM _links;
        private readonly FillLinkVM _fills;
        private readonly ShapeInspectorVM _shapeInspector;

        public LinksTests()
        {
            CommonPaths.ChangeBaseFolder(_folder);
            // The editor service gets no output; only selection and the link view models are used.
            var editor = new PresentationEditorVM(new EditorService(new(new(null)), null, new PasteStrategy()));
            editor.SelectElementCommand.Execute(_shape);
            (_links, _shapeInspector) = ((TextLinkVM)editor.TextLinkVM, (ShapeInspectorVM)editor.ShapeInspectorVM);
            // The fill link view model comes from the shape inspector rather than from the editor.
            _fills = (FillLinkVM)_shapeInspector.FillLinkVM;
        }

        public void Dispose()
        {
            // The clock test sets the global clock, so it is put back to the real time.
            Clock.Now = () => DateTime.Now;
        }

        private UndoStack Undo => _shape.UndoStack;

        [Fact]
        public void ChoosingAKind_StoresItsSettingsOnTheElement_OneUndoEach()
        {
            _links.IsTextLinkEnabled = true;
            Assert.True(_shape.TextLink.IsEnabled);
            var rss = (RssFeedLinkVM)_links.RssFeedLinkVM;
            // Setting a URL makes the link an RSS feed link; after the content mode change two
            // commits are on the stack, and one undo puts the mode back to Title.
            rss.Url = "https://example.com/feed";
            var feed = Assert.IsType<RssFeedLinkedObject>(_shape.TextLink.LinkedObject);
            rss.ContentMode = RssFeedContentMode.TitleAndDescription;
            Assert.Equal("https://example.com/feed", feed.Url);
            Assert.Equal(2, Undo.Commits.Count);
            Undo.Undo();
            Assert.Equal(RssFeedContentMode.Title, feed.ContentMode);

            ((SlideTextLinkVM)_links.SlideTextLinkVM).SlideTextSourceMode = SlideTextSourceMode.PresentationNotes;
            Assert.Equal(SlideTextSourceMode.PresentationNotes, ((SlideTextLinkedObject)_shape.TextLink.LinkedObject).TextSourceMode);
            var video = (VideoCountdownLinkVM)_links.VideoCountdownLinkVM;
            _links.LinkedTextType = LinkedTextType.VideoCountdown;
            video.IgnoreLoopVM.IgnoreLooping = true;
            video.CountdownSourceVM.Source = SourceType.CurrentTime;
            var countdown = (VideoCountdownLinkedObject)_shape.TextLink.LinkedObject;
            Assert.True(countdown.IgnoreLooping);
            Assert.Equal(SourceType.CurrentTime, countdown.Source);
            ((SlideCountTextLinkVM)_links.SlideCountTextLinkVM).SlideCountType = SlideCountType.Group;
            Assert.Equal(SlideCountType.Group, ((SlideCountTextLinkedObject)_shape.TextLink.LinkedObject).SlideCountType);

            // Turning the link off is itself undoable.
            _links.IsTextLinkEnabled = false;
            Assert.False(_shape.TextLink.IsEnabled);
            Undo.Undo();
            Assert.True(_shape.TextLink.IsEnabled);

            ((AutoAdvanceTextLinkVM)_links.AutoAdvanceTextLinkVM).SelectedHourFormat = TimerFormatStyle.Hidden;
            Assert.Equal(TimerFormatStyle.Hidden, Assert.IsType<AutoAdvanceLinkedObject>(_shape.TextLink.LinkedObject).TimerFormatData.HourFormat);
            ((CaptureTextLinkVM)_links.CaptureTextLinkVM).SelectedHourFormat = TimerFormatStyle.Hidden;
            Assert.Equal(TimerFormatStyle.Hidden, Assert.IsType<CaptureTextLinkedObject>(_shape.TextLink.LinkedObject).TimerFormatData.HourFormat);
        }

        [Fact]
        public void FileFeed_ShowsTheFile()
        {
            Directory.CreateDirectory(_folder);
            var file = Path.Combine(_folder, "feed.txt");
            // The linked object reads the file's text when asked.
            File.WriteAllText(file, "line one");
            ((FileFeedLinkVM)_links.FileFeedLinkVM).SourceFile = (RelativePath)file;
            Assert.Equal("line one", ((FileFeedLinkedObject)_shape.TextLink.LinkedObject).GetFileText());
        }

        [Fact]
        public void TimerLink_FollowsTheTimer_AndItsColourTriggers_DefaultsSavedAndReset()
        {
            var start = new DateTime(2026, 1, 1, 10, 0, 0);
            var now = start;
            // A 90 second countdown on an injected clock: 25 seconds in, it reads 01:05 with hours
            // hidden, and 35 seconds in, 00:55.
            var timer = new TimerData(new Countdown { StartTime = TimeSlice.FromSeconds(90) });
            timer.Active.Now = () => now;
            DataVault.TimerDocument.Timers.Add(timer);
            var vm = (TimerTextLinkVM)_links.TimerTextLinkVM;
            _links.TimerTextLinkCommand.Execute(timer);
            var link = (TimerLinkedObject)_shape.TextLink.LinkedObject;

            vm.FormatDataVM.SelectedHourFormat = TimerFormatStyle.Hidden;
            // The added colour trigger gives no colour with 65 seconds left and red with 55.
            vm.FormatDataVM.AddColorTriggerCommand.Execute(null);
            timer.Active.Start();
            now = start.AddSeconds(25);
            Assert.Equal("01:05", link.GetText());
            Assert.Null(link.GetColor());
            now = start.AddSeconds(35);
            Assert.Equal("00:55", link.GetText());
            Assert.Equal(new Pro.Common.Utility.ColorValue(255, 255, 0, 0), link.GetColor());

            // After saving the triggers as default and clearing them, reset restores the single
            // trigger.
            vm.FormatDataVM.SaveAsDefaultColorTriggersCommand.Execute(null);
            link.FormatData.ColorTriggers.Clear();
            vm.FormatDataVM.ResetToDefaultColorTriggersCommand.Execute(null);
            Assert.Single(link.FormatData.ColorTriggers);
            // The default colour triggers are a global preference, so they are emptied again.
            DO.Preferences.App.Settings.DefaultColorTriggers = new ColorTriggerCollection();
        }

        [Fact]
        public void ClockLink_WritesItsFormat_AndKeepsDefaults()
        {
            // The clock is pinned to 15:07:09.
            Clock.Now = () => new DateTime(2026, 3, 4, 15, 7, 9);
            _links.LinkedTextType = LinkedTextType.ClockText;
            var clock = (ClockTextLinkVM)_links.ClockTextLinkVM;
            clock.Use24HourFormat = true;
            // Medium format in 24 hours includes seconds: 15:07:09.
            clock.TimeFormat = FormatLength.Medium;
            var linked = (ClockTextLinkedObject)_shape.TextLink.LinkedObject;
            Assert.Equal("15:07:09", linked.GetText());

            clock.SaveAsDefaultCommand.Execute(null);
            // Undo reverts the format change, giving 15:07, but not the saved default, so reset
            // brings Medium back.
            Undo.Undo();
            Assert.Equal("15:07", linked.GetText());
            clock.ResetToDefaultCommand.Execute(null);
            Assert.Equal("15:07:09", linked.GetText());
        }
    
        [Fact]
        public void FillLinks_SlideImageGroupAndLabelColour_AndRemoving()
        {
            var image = (SlideImageLinkVM)_fills.SlideImageLinkVM;
            // Choosing a source makes a slide image fill link; the two source changes are two
            // commits, and one undo returns to CurrentSlide.
            image.SlideTargetSourceMode = SlideTargetSourceMode.CurrentSlide;
            Assert.Equal(LinkedFillType.SlideImage, _shape.FillLink.LinkedObject.LinkedFillType);
            image.SlideTargetSourceMode = SlideTargetSourceMode.ShowPreview;
            Assert.Equal(2, Undo.Commits.Count);
            Undo.Undo();
            Assert.Equal(SlideTargetSourceMode.CurrentSlide, image.SlideTargetSourceMode);

            ((GroupColorFillLinkVM)_fills.GroupColorFillLinkVM).GroupSource = GroupSourceType.HighlightColor;
            Assert.Equal(LinkedFillType.PresentationGroupColor, _shape.FillLink.LinkedObject.LinkedFillType);
            ((SlideLabelColorFillLinkVM)_fills.SlideLabelColorFillLinkVM).TargetSource = SlideTargetSourceMode.TargetClipLabel;
            Assert.Equal(LinkedFillType.SlideGroupLabelColor, _shape.FillLink.LinkedObject.LinkedFillType);

            // Switching to a solid fill turns the fill link off.
            _shapeInspector.FillType = DO.Slide.Custom.Elements.Fills.FillType.Solid;
            Assert.False(_shape.FillLink.IsEnabled);
        }
    
        [Fact]
        public void FillLinkKinds_OnAShape_OneUndoEach()
        {
            var vm = _fills;
            // The selected slide shares the shape's undo stack; the command and the two kind
            // changes make three commits, and undo returns to PCO.
            vm.SelectedSlide = new CustomSlide { UndoStack = Undo };
            vm.SetLinkedFillCommand.Execute(LinkedFillType.ChordChartSlide);
            Assert.IsType<ChordChartLinkedObject>(_shape.FillLink.LinkedObject);
            vm.LinkedFillType = LinkedFillType.PCO;
            Assert.IsType<DO.PCO.PCOLiveLinkedObject>(_shape.FillLink.LinkedObject);
            vm.LinkedFillType = LinkedFillType.MediaCaptureStatus;
            Assert.Equal(3, Undo.Commits.Count);
            Undo.Undo();
            Assert.Equal(LinkedFillType.PCO, vm.LinkedFillType);
        }

        [Fact]
        public void ElementFillAndTextLinks_LinkAnotherShape()
        {
            var slide = new CustomSlide { UndoStack = Undo };
            var other = new ClosedBezierPath { Name = "Other", Text = "Verse" };
            // Only the other shape is on the slide, so it is the single element offered for a text
            // link.
            slide.Elements.Add(other);
            _fills.SelectedSlide = slide;
            var vm = (ElementFillLinkVM)_fills.ElementFillLinkVM;
            vm.SelectElementCommand.Execute(other);
            Assert.Same(other, ((ElementLinkedFillObject)_shape.FillLink.LinkedObject).Element);
            Assert.Same(other, vm.LinkedElement);
            // Undoing the only element choice leaves no fill link at all.
            Undo.Undo();
            Assert.Null(_shape.FillLink.LinkedObject);

            _links.SelectedSlide = slide;
            _links.ElementTextLinkCommand.Execute(Assert.Single(_links.AvailableElementsCollection));
            // The element text link reads the other shape's text.
            Assert.Equal("Verse", ((ElementTextLinkedObject)_shape.TextLink.LinkedObject).GetText());
        }

        [Fact]
        public void VisibilityCondition_HidesTheElementWhenFalse_AndTheLastOneStays()
        {
            var link = _shape.VisibilityLink;
            var title = new ClosedBezierPath { Text = "Title" };
            link.IsEnabled = true;
            // The first condition exists from the start; tied to the title, it keeps the shape
            // visible while the title has text and hides it when the text is empty.
            link.Conditions[0].LinkedObject = new ElementLinkedVisibilityObject(title);
            Assert.True(link.IsVisible);
            title.Text = string.Empty;
            Assert.False(link.IsVisible);

            link.Conditions.AddCondition();
            // A new countdown timer's condition is false here, so under Any the result follows the
            // title alone.
            link.Conditions[1].LinkedObject = new TimerLinkedVisibilityObject(new TimerData(new Countdown()));
            link.Criterion = VisibilityCriterion.Any;
            Assert.False(link.IsVisible);
            title.Text = "Back";
            Assert.True(link.IsVisible);

            // The last condition can't be removed: RemoveCondition returns false and one stays,
            // while undo brings back the removed second one.
            Assert.True(link.Conditions.RemoveCondition(link.Conditions[1]));
            Assert.False(link.Conditions.RemoveCondition(link.Conditions[0]));
            Assert.Single(link.Conditions);
            Undo.Undo();
            Assert.Equal(2, link.Conditions.Count);
        }
    }
}
