using Pro.Common.Collections;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.Presentation
{
    /// <summary>A presentation of custom slides that the user builds in the editor.</summary>
    public class CustomPresentation : PresentationBase
    {
        public CustomPresentation()
        {
        }

        /// <summary>A presentation whose new slides are made from the template.</summary>
        public CustomPresentation(TemplateSlide template)
        {
            Template = template;
        }

        public TemplateSlide Template { get; set; }

        /// <summary>Breaks the slide at the character of the text element: the text from there on goes to a copy of the slide put after it; one undo step.</summary>
        public Cues.SlideCue BreakSlideDocument(Cues.SlideCue cue, int charIndex, Slide.Custom.Elements.ClosedBezierPath element, bool after)
        {
            var text = element.Text.AllText;
            charIndex = System.Math.Clamp(charIndex, 0, text.Length);
            var copy = cue.Clone();
            var copied = (copy.SlideAction.Slide as Slide.Custom.CustomSlide)?.Elements.OfType<Slide.Custom.Elements.ClosedBezierPath>().FirstOrDefault(e => e.ID == element.ID);
            if (copied == null)
            {
                return null;
            }
            UndoStack.BeginCommit(UndoActionTypes.AddCue.ToAction());
            copied.Text.AllText = text.Substring(charIndex);
            element.Text.AllText = text.Substring(0, charIndex);
            InsertCues(new[] { copy }, cue, !after);
            UndoStack.EndCommit();
            return copy;
        }

        /// <summary>Gives the slides the template's elements and size, each text element keeping its text in order; one undo step.</summary>
        public void ApplyTemplateToSlides(TemplateSlide template, IEnumerable<Slide.Custom.CustomSlide> slides)
        {
            if (template == null)
            {
                return;
            }
            UndoStack.BeginCommit(UndoActionTypes.ModifyPresentation.ToAction());
            foreach (var slide in slides.ToList())
            {
                var texts = slide.Elements.OfType<Slide.Custom.Elements.ClosedBezierPath>().Select(e => e.Text.AllText).ToList();
                var elements = System.Text.Json.JsonSerializer.Deserialize<System.Collections.ObjectModel.ObservableCollection<Slide.Custom.Elements.SlideElementBase>>(System.Text.Json.JsonSerializer.Serialize(template.Elements));
                var i = 0;
                foreach (var e in elements.OfType<Slide.Custom.Elements.ClosedBezierPath>().Where(_ => i < texts.Count))
                {
                    e.Text.AllText = texts[i++];
                }
                var old = slide.Elements;
                slide.Elements = elements;
                elements.ForEach(e => e.UndoStack = UndoStack);
                UndoStack.Record(() => slide.Elements = old, () => slide.Elements = elements);
            }
            UndoStack.EndCommit();
        }

        /// <summary>Adds a slide made from the template after the last selected slide (at the end when none is).</summary>
        public Cues.SlideCue AddCue(TemplateSlide template, IEnumerable<Arrangements.ArrangedCue> selected, Arrangements.Arrangement arrangement)
        {
            var order = (arrangement ?? DefaultArrangement).ArrangedCues;
            var last = selected?.OrderBy(s => order.IndexOf(s)).LastOrDefault()?.Source;
            var cues = ArrangementGroups.SelectMany(g => g.Cues).ToList();
            var before = last == null ? null : cues.ElementAtOrDefault(cues.IndexOf(last) + 1);
            return AddCue(template, before);
        }
    }
}
