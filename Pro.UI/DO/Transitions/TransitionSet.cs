using System.Collections.Generic;

namespace Pro.DO.Transitions
{
    /// <summary>The transitions the program offers.</summary>
    public class TransitionSet
    {
        public TransitionSet()
        {
            CutTransition = new Transition("Cut", 0.0);
            Transitions = new List<Transition> { CutTransition, new Transition("Dissolve", 0.5) };
        }

        public Transition CutTransition { get; }

        public IReadOnlyList<Transition> Transitions { get; }
    }
}
