using Pro.Common.Collections;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components.Reversibility;
using ProPresenter.DO.Themes;

namespace ProPresenter.DO.Presentation
{
    /// <summary>A presentation of custom slides that the user builds in the editor.</summary>
    [System.Text.Json.Serialization.JsonDerivedType(typeof(MultiTracksPresentation), "multiTracks")]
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

        /// <summary>
        /// Breaks the slide's text element at the character: the text from there on goes to a copy of the slide put after it,
        /// or (not after) to the start of the same element of the next slide, when there is one; one undo step. Returns the slide it went to.
        /// </summary>
        public Cues.SlideCue BreakSlideDocument(Cues.SlideCue cue, int charIndex, Slide.Custom.Elements.ClosedBezierPath element, bool after)
        {
            var text = element.Text.AllText;
            charIndex = System.Math.Clamp(charIndex, 0, text.Length);
            var next = after ? null : ArrangementGroups.SelectMany(g => g.Cues).SkipWhile(c => c != cue).Skip(1).FirstOrDefault();
            var target = next ?? cue.Clone();
            var index = TextElements(cue).IndexOf(element);
            var into = TextElements(target).ElementAtOrDefault(index);
            if (index < 0 || into == null)
            {
                return null;
            }
            UndoStack.BeginCommit(UndoActionTypes.AddCue.ToAction());
            var rest = into.Text.AllText;
            into.Text.AllText = next == null || rest.Length == 0 ? text.Substring(charIndex) : text.Substring(charIndex) + "\n" + rest;
            element.Text.AllText = text.Substring(0, charIndex);
            if (next == null)
            {
                InsertCues(new[] { target }, cue, false);
            }
            UndoStack.EndCommit();
            return target;
        }

        private static List<Slide.Custom.Elements.ClosedBezierPath> TextElements(Cues.SlideCue cue) =>
            (cue.SlideAction.Slide as Slide.Custom.CustomSlide)?.Elements.OfType<Slide.Custom.Elements.ClosedBezierPath>().ToList() ?? new List<Slide.Custom.Elements.ClosedBezierPath>();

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
            return AddCue(template, last);
        }
    }
}
