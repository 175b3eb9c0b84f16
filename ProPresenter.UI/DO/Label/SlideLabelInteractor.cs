/*
 * Creates a slide label, adds it to the shared slide labels, and applies it either to one cue
 * chosen when Apply runs or to several arranged slides.
 */
using System.Linq;

namespace ProPresenter.DO.Label
{
    /// <summary>Adds the new slide label to the slide labels and gives it to the context's slides.</summary>
    public class SlideLabelInteractor : ILabelInteractor
    {
        private readonly MultiTargetSlideLabelContext _context;
        /// <summary>
        /// Exactly one of the two contexts is set, depending on which constructor was used; Apply
        /// checks _single first.
        /// </summary>
        private readonly SingleTargetSlideLabelContext _single;

        public SlideLabelInteractor(MultiTargetSlideLabelContext context)
        {
            _context = context;
        }

        public SlideLabelInteractor(SingleTargetSlideLabelContext context)
        {
            _single = context;
        }

        public void Apply(string text, string colorCode)
        {
            var label = new ActionLabel(text) { ColorCode = colorCode };
            DataVault.SlideLabels.Add(label);
            if (_single != null)
            {
                // The target is read now rather than at construction, and a null cue still leaves
                // the label added to the list.
                var cue = _single.Target();
                if (cue != null)
                {
                    cue.Label = label;
                }
                return;
            }
            // Distinct removes repeats, so a source slide arranged twice in the selection is
            // passed only once.
            _context.Slides.FirstOrDefault()?.Source.ParentPresentation?.AssignSlideLabel(label, _context.Slides.Select(s => s.Source).Distinct());
        }
    }
}
