/*
 * Triggers a slide whose shapes carry seven different text links and checks the text the core puts
 * on its slide layer for each shape, read by element ID. Shapes and links are parallel arrays, so
 * the expected texts follow the links' order. Time comes from a closure over now, so triggering
 * again after moving now and changing the stage message shows the texts are read afresh at each
 * trigger.
 */
using System;
using System.IO;
using Pro.Common.Time;
using Pro.DO.Storage;
using ProPresenter.Controller;
using ProPresenter.Controller.Triggering;
using ProPresenter.DO;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.Timer;
using ProPresenterCore.ProCore.Interop;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>A slide with linked texts going out through the TriggerService as PresentationVM builds it: the stand-in's slide layer shows each link's live text.</summary>
    public class LinkedTextTests
    {
        /// <summary>
        /// Each instance gets its own folder for the base path and the feed files.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "linkedtext-" + Guid.NewGuid())).FullName;

        [Fact]
        public void TriggeredSlide_ShowsEachLinkedText_ReadFromTheLiveState()
        {
            CommonPaths.ChangeBaseFolder(_folder);
            var presentation = new CustomPresentation();
            var slide = (CustomSlide)presentation.AddCue().SlideAction.Slide;
            var next = (CustomSlide)presentation.AddCue().SlideAction.Slide;
            slide.AddElement(new ClosedBezierPath { Name = "Lyrics", Text = "Verse one" });
            next.AddElement(new ClosedBezierPath { Name = "Lyrics", Text = "Verse two" });
            next.Notes = "Key change";

            // The timer reads the local now through its Now delegate, so the test sets time by
            // assigning to it.
            var start = new DateTime(2026, 1, 1, 10, 0, 0);
            var now = start;
            // A 90 second countdown, started at start and read 25 seconds later, shows 00:01:05
            // (90 − 25 = 65 seconds).
            var timer = new TimerData(new Countdown { StartTime = TimeSlice.FromSeconds(90) });
            timer.Active.Now = () => now;
            var feed = Path.Combine(_folder, "feed.txt");
            File.WriteAllText(feed, "Doors open at six");
            var rss = Path.Combine(_folder, "feed.xml");
            // Two items whose titles are joined with the " | " delimiter into "One | Two".
            File.WriteAllText(rss, "<rss><channel><item><title>One</title></item><item><title>Two</title></item></channel></rss>");
            var links = new ILinkedTextObject[]
            {
                new TimerLinkedObject(timer),
                new SlideTextLinkedObject(SlideTargetSourceMode.CurrentSlide, SlideTextSourceMode.Text),
                new SlideTextLinkedObject(SlideTargetSourceMode.FollowingSlide, SlideTextSourceMode.Text),
                new SlideTextLinkedObject(SlideTargetSourceMode.FollowingSlide, SlideTextSourceMode.PresentationNotes),
                new StageMessageLinkedObject(),
                new FileFeedLinkedObject { SourceFile = (RelativePath)feed },
                new RssFeedLinkedObject { Url = rss, TextDelimiter = " | " },
            };
            // One empty shape per link, each added to the first slide after its link is set.
            var shapes = Array.ConvertAll(links, l => new ClosedBezierPath());
            for (var i = 0; i < links.Length; i++)
            {
                shapes[i].TextLink.LinkedObject = links[i];
                slide.AddElement(shapes[i]);
            }

            var manager = new CoreManager(new ProCoreInstance(null));
            manager.ShowStageMessage("Hello stage");
            timer.Active.Start();
            now = start.AddSeconds(25);
            var service = new TriggerService(manager, TriggerSource.UI);
            var cue = presentation.DefaultArrangement.ArrangedCues[0];
            // FollowingSlide links read the second cue: its text "Verse two" and its notes "Key
            // change".
            service.TriggerSlide(cue, new SlideTriggerOptions(true, false, null, null, null, null), 0);

            var shown = manager.ProCore.SlideLayerTexts;
            Assert.Equal(new[] { "00:01:05", "Verse one", "Verse two", "Key change", "Hello stage", "Doors open at six", "One | Two" },
                Array.ConvertAll(shapes, s => shown[s.ID]));

            // At 35 seconds the countdown is down to 55 seconds, and the new stage message
            // replaces the old one.
            now = start.AddSeconds(35);
            manager.ShowStageMessage("Changed");
            service.TriggerSlide(cue, new SlideTriggerOptions(true, false, null, null, null, null), 0);
            Assert.Equal(("00:00:55", "Changed"), (manager.ProCore.SlideLayerTexts[shapes[0].ID], manager.ProCore.SlideLayerTexts[shapes[4].ID]));
        }
    }
}
