using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Pro.Common.Components.Reversibility;
using Pro.Common.Time;
using Pro.DO.Storage;
using Pro.Editor;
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
    /// <summary>
    /// The text links, through the link VMs as TextLinkVM builds them on the editor's selection
    /// (TextLinkVM itself can't load without WPF: it makes StageMessageTextLinkVM, whose Color needs PresentationCore).
    /// </summary>
    public class LinksTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "links-" + Guid.NewGuid());
        private readonly ObservableCollection<ICanvasElement> _selected = new ObservableCollection<ICanvasElement>();
        private readonly ClosedBezierPath _shape = new ClosedBezierPath { Name = "Shape", UndoStack = new UndoStack() };

        public LinksTests()
        {
            CommonPaths.ChangeBaseFolder(_folder);
            _selected.Add(_shape);
        }

        public void Dispose()
        {
            Clock.Now = () => DateTime.Now;
        }

        private UndoStack Undo => _shape.UndoStack;

        [Fact]
        public void ChoosingAKind_StoresItsSettingsOnTheElement_OneUndoEach()
        {
            _shape.TextLink.IsEnabled = true;
            Assert.True(_shape.TextLink.IsEnabled);
            var rss = new RssFeedLinkVM(_selected);
            rss.Url = "https://example.com/feed";
            var feed = Assert.IsType<RssFeedLinkedObject>(_shape.TextLink.LinkedObject);
            rss.ContentMode = RssFeedContentMode.TitleAndDescription;
            Assert.Equal("https://example.com/feed", feed.Url);
            Assert.Equal(2, Undo.Commits.Count);
            Undo.Undo();
            Assert.Equal(RssFeedContentMode.Title, feed.ContentMode);

            new SlideTextLinkVM(_selected).SlideTextSourceMode = SlideTextSourceMode.PresentationNotes;
            Assert.Equal(SlideTextSourceMode.PresentationNotes, ((SlideTextLinkedObject)_shape.TextLink.LinkedObject).TextSourceMode);
            var video = new VideoCountdownLinkVM(_selected);
            _shape.TextLink.LinkedObject = new VideoCountdownLinkedObject();
            video.IgnoreLoopVM.IgnoreLooping = true;
            video.CountdownSourceVM.Source = SourceType.CurrentTime;
            var countdown = (VideoCountdownLinkedObject)_shape.TextLink.LinkedObject;
            Assert.True(countdown.IgnoreLooping);
            Assert.Equal(SourceType.CurrentTime, countdown.Source);
            new SlideCountTextLinkVM(_selected).SlideCountType = SlideCountType.Group;
            Assert.Equal(SlideCountType.Group, ((SlideCountTextLinkedObject)_shape.TextLink.LinkedObject).SlideCountType);

            _shape.TextLink.IsEnabled = false;
            Assert.False(_shape.TextLink.IsEnabled);
            Undo.Undo();
            Assert.True(_shape.TextLink.IsEnabled);
        }

        [Fact]
        public void FileFeed_ShowsTheFile()
        {
            Directory.CreateDirectory(_folder);
            var file = Path.Combine(_folder, "feed.txt");
            File.WriteAllText(file, "line one");
            new FileFeedLinkVM(_selected).SourceFile = (RelativePath)file;
            Assert.Equal("line one", ((FileFeedLinkedObject)_shape.TextLink.LinkedObject).GetFileText());
        }

        [Fact]
        public void TimerLink_FollowsTheTimer_AndItsColourTriggers()
        {
            var start = new DateTime(2026, 1, 1, 10, 0, 0);
            var now = start;
            var timer = new TimerData(new Countdown { StartTime = TimeSlice.FromSeconds(90) });
            timer.Active.Now = () => now;
            DataVault.TimerDocument.Timers.Add(timer);
            var vm = new TimerTextLinkVM(_selected);
            var link = new TimerLinkedObject(timer, DO.Preferences.App.Settings.DefaultColorTriggers);
            _shape.TextLink.LinkedObject = link;

            vm.FormatDataVM.SelectedHourFormat = TimerFormatStyle.Hidden;
            vm.FormatDataVM.AddColorTriggerCommand.Execute(null);
            timer.Active.Start();
            now = start.AddSeconds(25);
            Assert.Equal("01:05", link.GetText());
            Assert.Null(link.GetColor());
            now = start.AddSeconds(35);
            Assert.Equal("00:55", link.GetText());
            Assert.Equal(new Pro.Common.Utility.ColorValue(255, 255, 0, 0), link.GetColor());
        }

        [Fact]
        public void ClockLink_WritesItsFormat_AndKeepsDefaults()
        {
            Clock.Now = () => new DateTime(2026, 3, 4, 15, 7, 9);
            _shape.TextLink.LinkedObject = new ClockTextLinkedObject(new ClockData());
            var clock = new ClockTextLinkVM(_selected);
            clock.Use24HourFormat = true;
            clock.TimeFormat = FormatLength.Medium;
            var linked = (ClockTextLinkedObject)_shape.TextLink.LinkedObject;
            Assert.Equal("15:07:09", linked.GetText());

            clock.SaveAsDefaultCommand.Execute(null);
            Undo.Undo();
            Assert.Equal("15:07", linked.GetText());
            clock.ResetToDefaultCommand.Execute(null);
            Assert.Equal("15:07:09", linked.GetText());
        }
    
        [Fact]
        public void FillLinks_SlideImageGroupAndLabelColour_AndRemoving()
        {
            var image = new SlideImageLinkVM(_selected);
            image.SlideTargetSourceMode = SlideTargetSourceMode.CurrentSlide;
            Assert.Equal(LinkedFillType.SlideImage, _shape.FillLink.LinkedObject.LinkedFillType);
            image.SlideTargetSourceMode = SlideTargetSourceMode.ShowPreview;
            Assert.Equal(2, Undo.Commits.Count);
            Undo.Undo();
            Assert.Equal(SlideTargetSourceMode.CurrentSlide, image.SlideTargetSourceMode);

            new GroupColorFillLinkVM(_selected).GroupSource = GroupSourceType.HighlightColor;
            Assert.Equal(LinkedFillType.PresentationGroupColor, _shape.FillLink.LinkedObject.LinkedFillType);
            new SlideLabelColorFillLinkVM(_selected).TargetSource = SlideTargetSourceMode.TargetClipLabel;
            Assert.Equal(LinkedFillType.SlideGroupLabelColor, _shape.FillLink.LinkedObject.LinkedFillType);

            _shape.FillLink.LinkedObject = null;
            Assert.False(_shape.FillLink.IsEnabled);
        }
    
        [Fact]
        public void FillLinkKinds_OnAShape_OneUndoEach()
        {
            var vm = new FillLinkVM(_selected) { SelectedSlide = new CustomSlide { UndoStack = Undo } };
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
        public void ElementFillLink_LinksAnotherShape()
        {
            var slide = new CustomSlide { UndoStack = Undo };
            var other = new ClosedBezierPath { Name = "Other" };
            slide.Elements.Add(other);
            var vm = new FillLinkVM(_selected) { SelectedSlide = slide }.ElementFillLinkVM as ElementFillLinkVM;
            vm.SelectElementCommand.Execute(other);
            Assert.Same(other, ((ElementLinkedFillObject)_shape.FillLink.LinkedObject).Element);
            Assert.Same(other, vm.LinkedElement);
            Undo.Undo();
            Assert.Null(_shape.FillLink.LinkedObject);
        }

        [Fact]
        public void VisibilityCondition_HidesTheElementWhenFalse_AndTheLastOneStays()
        {
            var link = _shape.VisibilityLink;
            var title = new ClosedBezierPath { Text = "Title" };
            link.IsEnabled = true;
            link.Conditions[0].LinkedObject = new ElementLinkedVisibilityObject(title);
            Assert.True(link.IsVisible);
            title.Text = string.Empty;
            Assert.False(link.IsVisible);

            link.Conditions.AddCondition();
            link.Conditions[1].LinkedObject = new TimerLinkedVisibilityObject(new TimerData(new Countdown()));
            link.Criterion = VisibilityCriterion.Any;
            Assert.False(link.IsVisible);
            title.Text = "Back";
            Assert.True(link.IsVisible);

            Assert.True(link.Conditions.RemoveCondition(link.Conditions[1]));
            Assert.False(link.Conditions.RemoveCondition(link.Conditions[0]));
            Assert.Single(link.Conditions);
            Undo.Undo();
            Assert.Equal(2, link.Conditions.Count);
        }
    }
}
