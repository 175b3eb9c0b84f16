/*
 * Saves a presentation whose shapes carry a timer text link, an element fill link, a visibility
 * condition on another element and a clock text link. It then reads the file back and checks that
 * each link returns as its own type with its targets. The timer is registered in DataVault's timer
 * document so the reread link resolves to the same TimerData, and element links resolve to the
 * reread elements.
 */
using System;
using System.IO;
using System.Linq;
using ProPresenter.DO;
using ProPresenter.DO.Librarian;
using ProPresenter.DO.Presentation;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;
using ProPresenter.DO.Slide.Links;
using ProPresenter.DO.Timer;
using Xunit;

namespace ProPresenter.Tests
{
    /// <summary>The links' settings are saved with the presentation, each kind read back as itself.</summary>
    public class LinksSaveTests
    {
        [Fact]
        public void TextFillAndVisibilityLinks_AreSavedWithThePresentation_TimersAndElementsFoundAgain()
        {
            CommonPaths.ChangeBaseFolder(Path.Combine(Path.GetTempPath(), "links-save-" + Guid.NewGuid()));
            var doc = new CustomPresentation();
            var slide = (CustomSlide)doc.AddCue().SlideAction.Slide;
            var timer = new TimerData(new Countdown());
            // Registering the timer lets the saved link be resolved to this same instance on
            // reading.
            DataVault.TimerDocument.Timers.Add(timer);
            var (title, shape, clock) = (new ClosedBezierPath { Text = "Title" }, new ClosedBezierPath(), new ClosedBezierPath());
            new[] { title, shape, clock }.ToList().ForEach(slide.AddElement);
            shape.TextLink.LinkedObject = new TimerLinkedObject(timer);
            shape.FillLink.LinkedObject = new ElementLinkedFillObject(title);
            shape.VisibilityLink.IsEnabled = true;
            // The conditions start with one entry, so the added one sits at index 1.
            shape.VisibilityLink.Conditions.AddCondition();
            shape.VisibilityLink.Conditions[1].LinkedObject = new ElementLinkedVisibilityObject(title);
            clock.TextLink.LinkedObject = new ClockTextLinkedObject(new ClockData { Use24HourFormat = true });
            var path = Path.Combine(CommonPaths.Base, "Song.pro");

            PresentationFile.Write(doc, path);
            // OfType keeps slide order: title, shape, clock.
            var read = ((CustomSlide)PresentationFile.Read(path).ArrangementGroups[0].Cues[0].SlideAction.Slide).Elements.OfType<ClosedBezierPath>().ToList();

            Assert.Same(timer, ((TimerLinkedObject)read[1].TextLink.LinkedObject).TimerData);
            // The fill link points at the reread title, not the original object.
            Assert.Same(read[0], ((ElementLinkedFillObject)read[1].FillLink.LinkedObject).Element);
            Assert.True(read[1].VisibilityLink.IsEnabled);
            Assert.Same(read[0], ((ElementLinkedVisibilityObject)read[1].VisibilityLink.Conditions[1].LinkedObject).Element);
            Assert.True(((ClockTextLinkedObject)read[2].TextLink.LinkedObject).ClockData.Use24HourFormat);
        }
    }
}
