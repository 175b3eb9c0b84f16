/*
 * Holds the global Bible transition settings on App: a transition type, an automatic duration and
 * a serialized advanced transition. Each is set through SetValue with its name.
 */
using ProPresenter.DO.Transitions;

namespace ProPresenter.DO.Preferences
{
    public partial class App
    {
        private TransitionStoreType _globalBibleTransitionType;
        /// <summary>
        /// The automatic duration starts at 1.0 until it is set.
        /// </summary>
        private double _globalBibleAutoTransitionDuration = 1.0;
        private string _globalBibleAdvancedTransition;

        public TransitionStoreType GlobalBibleTransitionType
        {
            get => _globalBibleTransitionType;
            // Unlike the audio settings, these setters don't call UpdateSettingsFile themselves.
            set => SetValue(ref _globalBibleTransitionType, value, nameof(GlobalBibleTransitionType));
        }

        public double GlobalBibleAutoTransitionDuration
        {
            get => _globalBibleAutoTransitionDuration;
            set => SetValue(ref _globalBibleAutoTransitionDuration, value, nameof(GlobalBibleAutoTransitionDuration));
        }

        /// <summary>The chosen Bible transition, as TransitionParameters.Serialize wrote it.</summary>
        public string GlobalBibleAdvancedTransition
        {
            get => _globalBibleAdvancedTransition;
            // The string is stored as given and is not parsed here.
            set => SetValue(ref _globalBibleAdvancedTransition, value, nameof(GlobalBibleAdvancedTransition));
        }
    }
}
