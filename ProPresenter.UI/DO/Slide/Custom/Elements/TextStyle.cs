using System.Linq;
using Pro.Common.Components.Reversibility;
using Pro.Text;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A copy of how a shape's text looks (its first paragraph and run), that can be given to other shapes.</summary>
    public class TextStyle
    {
        private readonly TextDocumentSettings _document = new TextDocumentSettings();
        private readonly ParagraphSettings _paragraph = new ParagraphSettings();
        private readonly RunSettings _run = new RunSettings();
        private readonly LineFillMask _lineFillMask = new LineFillMask();

        public TextStyle(ClosedBezierPath element)
        {
            _document.CopyFrom(element.Text.Settings);
            _paragraph.CopyFrom(element.Text.Attributes.ParagraphSettings);
            _run.CopyFrom(element.Text.Attributes.RunSettings);
            _lineFillMask.CopyFrom(element.LineFillMask);
        }

        /// <summary>Gives the style to every paragraph and run of the elements, one undo commit per document.</summary>
        public void Apply(params ClosedBezierPath[] elements)
        {
            foreach (var group in elements.GroupBy(e => e.UndoStack))
            {
                group.Key?.BeginCommit(UndoActionTypes.PropertiesChanged.ToAction());
                foreach (var element in group)
                {
                    element.Text.Settings.CopyFrom(_document);
                    element.Text.IterateParagraphs(System.Range.All, p => p.Settings.CopyFrom(_paragraph));
                    element.Text.IterateRuns(System.Range.All, false, r => r.Settings.CopyFrom(_run));
                    element.LineFillMask.CopyFrom(_lineFillMask);
                }
                group.Key?.EndCommit();
            }
        }
    }
}
