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
        public void BreakSlideDocument(Cues.SlideCue cue, int charIndex, Slide.Custom.Elements.ClosedBezierPath element, bool after)
        {
            var text = element.Text;
            charIndex = System.Math.Clamp(charIndex, 0, text.Length);
            var copy = cue.Clone();
            var copied = (copy.SlideAction.Slide as Slide.Custom.CustomSlide)?.Elements.OfType<Slide.Custom.Elements.ClosedBezierPath>().FirstOrDefault(e => e.ID == element.ID);
            if (copied == null)
            {
                return;
            }
            UndoStack.BeginCommit(UndoActionTypes.AddCue.ToAction());
            copied.Text = text.Substring(charIndex);
            element.Text = text.Substring(0, charIndex);
            InsertCues(new[] { copy }, cue, !after);
            UndoStack.EndCommit();
        }
    }
}
