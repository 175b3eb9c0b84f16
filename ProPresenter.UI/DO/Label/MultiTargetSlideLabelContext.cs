using System.Collections.Generic;
using System.Linq;
using ProPresenter.DO.Arrangements;

namespace ProPresenter.DO.Label
{
    /// <summary>The slides a new slide label goes to: the selected ones, else the one clicked.</summary>
    public class MultiTargetSlideLabelContext
    {
        public MultiTargetSlideLabelContext(IEnumerable<ArrangedCue> selected, ArrangedCue slide)
        {
            Slides = (selected.Any() ? selected : new[] { slide }).Where(s => s != null).ToList();
        }

        public IReadOnlyList<ArrangedCue> Slides { get; }
    }
}
