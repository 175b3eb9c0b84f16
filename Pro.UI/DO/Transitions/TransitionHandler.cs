using System;
using Pro.Common.Components;

namespace Pro.DO.Transitions
{
    /// <summary>
    /// Edits one transition choice: a selector activates the current one, changes it, and finalizes it,
    /// which tells its owner the new choice (null: none of its own); its pickers are told of each change.
    /// </summary>
    public class TransitionHandler : NotifyPropertyChangedBase
    {
        private TransitionParameters _activeTransition;

        public TransitionHandler(TransitionSet set)
        {
            Set = set;
        }

        public event Action<TransitionParameters> TransitionFinalized;

        public TransitionSet Set { get; }

        public TransitionParameters ActiveTransition
        {
            get => _activeTransition;
            private set => SetValue(nameof(ActiveTransition), ref _activeTransition, value, null, true, nameof(SelectedTransition), nameof(Duration));
        }

        public void ActivateTransition(TransitionParameters parameters)
        {
            ActiveTransition = parameters;
        }

        public void SelectTransition(Transition transition)
        {
            ActiveTransition = transition.Preset.Parameters;
            FinalizeTransition();
        }

        public void ChangeDuration(double seconds)
        {
            if (ActiveTransition != null)
            {
                ActiveTransition = ActiveTransition with { Duration = Math.Max(0, seconds) };
                FinalizeTransition();
            }
        }

        public void FinalizeTransition()
        {
            TransitionFinalized?.Invoke(ActiveTransition);
        }

        public void RemoveTransition()
        {
            ActiveTransition = null;
            FinalizeTransition();
        }

        /// <summary>The transitions a picker offers.</summary>
        public System.Collections.Generic.IEnumerable<Transition> Transitions => Set.Transitions;

        /// <summary>The kind of the active transition, for a picker; choosing one selects it.</summary>
        public Transition SelectedTransition
        {
            get => System.Linq.Enumerable.FirstOrDefault(Set.Transitions, t => t.Name == ActiveTransition?.Name);
            set
            {
                if (value != null)
                {
                    SelectTransition(value);
                }
            }
        }

        /// <summary>The active transition's duration, for a picker; setting it changes it.</summary>
        public double Duration
        {
            get => ActiveTransition?.Duration ?? 0.0;
            set => ChangeDuration(value);
        }

        /// <summary>A handler whose finalized choice the store keeps (none when null).</summary>
        public TransitionHandler(TransitionSet set, ITransitionStore store)
            : this(set)
        {
            if (store != null)
            {
                TransitionFinalized += store.StoreTransition;
            }
        }
    }
}
