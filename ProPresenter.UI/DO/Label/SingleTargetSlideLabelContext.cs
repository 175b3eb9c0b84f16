using System;
using ProPresenter.DO.Cues;

namespace ProPresenter.DO.Label
{
    /// <summary>The one slide a new slide label goes to, read when the label is applied.</summary>
    public class SingleTargetSlideLabelContext
    {
        public SingleTargetSlideLabelContext(Func<SlideCue> target)
        {
            Target = target;
        }

        public Func<SlideCue> Target { get; }
    }
}
