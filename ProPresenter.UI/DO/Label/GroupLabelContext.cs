using System.Collections.Generic;

namespace ProPresenter.DO.Label
{
    /// <summary>The slides a new group label makes a group of.</summary>
    public class GroupLabelContext : MultiTargetSlideLabelContext
    {
        public GroupLabelContext(IEnumerable<Arrangements.ArrangedCue> selected, Arrangements.ArrangedCue slide)
            : base(selected, slide)
        {
        }
    }
}
