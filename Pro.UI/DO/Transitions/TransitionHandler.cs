using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components;

namespace Pro.DO.Transitions
{
    /// <summary>
    /// Backs a transition picker: the transition shown in it, and the choice of another one or of its
    /// duration, which is handed on through TransitionFinalized.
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

        public IEnumerable<Transition> Transitions => Set?.Transitions ?? Enumerable.Empty<Transition>();

        public TransitionParameters ActiveTransition
        {
            get => _activeTransition;
            private set => SetValue(ref _activeTransition, value, nameof(ActiveTransition), () =>
            {
                OnPropertyChanged(nameof(SelectedTransition));
                OnPropertyChanged(nameof(Duration));
            });
        }

        /// <summary>The kind of the shown transition; choosing one applies it with its default duration.</summary>
        public Transition SelectedTransition
        {
            get => Transitions.FirstOrDefault(t => t.Name == ActiveTransition?.Name);
            set
            {
                if (value != null && value != SelectedTransition)
                {
                    FinalizeTransition(value.LoadParameters());
                }
            }
        }

        public double Duration
        {
            get => ActiveTransition?.Duration ?? 0.0;
            set
            {
                if (ActiveTransition != null && value >= 0.0 && value != Duration)
                {
                    FinalizeTransition(new TransitionParameters(ActiveTransition.Name, value));
                }
            }
        }

        /// <summary>Shows the transition without handing it on.</summary>
        public void ActivateTransition(TransitionParameters transition)
        {
            ActiveTransition = transition;
        }

        private void FinalizeTransition(TransitionParameters transition)
        {
            ActiveTransition = transition;
            TransitionFinalized?.Invoke(transition);
        }
    }
}
