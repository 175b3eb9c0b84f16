/*
 * Holds the transitions there are to choose from. Each one wraps a preset whose parameters carry
 * the transition's name and default duration, and handlers take those parameters when the
 * transition is selected.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pro.DO.Transitions
{
    /// <summary>A transition with its preset parameters.</summary>
    public class Transition
    {
        public Transition(string name, double duration)
        {
            Name = name;
            // The preset and its parameters take the transition's own name, so a picker can match
            // active parameters back to this transition by name.
            Preset = new TransitionPreset(name, new TransitionParameters(name, duration));
        }

        public string Name { get; }

        public TransitionPreset Preset { get; }

        /// <summary>The preset's parameters, to apply the transition as it comes.</summary>
        public TransitionParameters LoadParameters() => Preset.Parameters;
    }

    public class TransitionPreset
    {
        public TransitionPreset(string name, TransitionParameters parameters)
        {
            Name = name;
            Parameters = parameters;
        }

        public string Name { get; }

        public TransitionParameters Parameters { get; }
    }

    /// <summary>The transitions there are to choose from.</summary>
    public class TransitionSet
    {
        public TransitionSet(IEnumerable<Transition> transitions)
        {
            Transitions = transitions.ToList();
        }

        public IReadOnlyList<Transition> Transitions { get; }

        /// <summary>
        /// The first transition whose preset runs zero seconds; First throws
        /// InvalidOperationException when no transition in the set has that duration.
        /// </summary>
        public Transition CutTransition => Transitions.First(t => t.Preset.Parameters.Duration == 0);
    }
}
