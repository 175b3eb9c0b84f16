using Pro.Common.Components.Reversibility;
using Pro.Common.Time;
using Pro.DO.Transitions;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Builds
{
    /// <summary>An element's build in or out, with the transition it comes or goes with.</summary>
    public class Build : ReversibleObject, IBuild
    {
        private StartMode _start;
        private TimeSlice _delay = TimeSlice.Zero;
        private TransitionParameters _selectedTransition;

        public Build(SlideElementBase element, bool isBuildIn, TransitionParameters transition)
        {
            Element = element;
            IsBuildIn = isBuildIn;
            _selectedTransition = transition;
        }

        public SlideElementBase Element { get; }

        /// <summary>A build read from a file is given no stack: its changes go on its element's.</summary>
        protected override UndoStack ChangeStack => UndoStack ?? Element.UndoStack;

        public bool IsBuildIn { get; }

        public StartMode Start { get => _start; set => Change(ref _start, value, v => Start = v); }

        public TimeSlice Delay { get => _delay; set => Change(ref _delay, value, v => Delay = v); }

        public TransitionParameters SelectedTransition { get => _selectedTransition; set => Change(ref _selectedTransition, value, v => SelectedTransition = v); }
    }
}
