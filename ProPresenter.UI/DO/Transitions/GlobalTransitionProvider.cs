using System.Linq;
using Pro.Common.Components;
using Pro.DO.Transitions;

namespace ProPresenter.DO.Transitions
{
    /// <summary>
    /// A global transition (e.g. the Bible's): an automatic one (the set's first timed transition with a
    /// stored duration) or a chosen one, and which of them is active.
    /// </summary>
    public class GlobalTransitionProvider : NotifyPropertyChangedBase, ITransitionStore
    {
        private TransitionParameters _storedAutoParameters;
        private TransitionParameters _storedAdvancedParameters;
        private TransitionStoreType? _activeStoreType;

        public GlobalTransitionProvider(TransitionSet set, TransitionStoreType storeType, double autoDuration, TransitionParameters advancedParameters)
        {
            var auto = set.Transitions.FirstOrDefault(t => t.Preset.Parameters.Duration > 0) ?? set.CutTransition;
            _storedAutoParameters = auto.Preset.Parameters with { Duration = autoDuration };
            _storedAdvancedParameters = advancedParameters;
            _activeStoreType = storeType;
        }

        public TransitionParameters StoredAutoParameters
        {
            get => _storedAutoParameters;
            private set => SetValue(nameof(StoredAutoParameters), ref _storedAutoParameters, value);
        }

        public TransitionParameters StoredAdvancedParameters
        {
            get => _storedAdvancedParameters;
            private set => SetValue(nameof(StoredAdvancedParameters), ref _storedAdvancedParameters, value);
        }

        public TransitionStoreType? ActiveStoreType
        {
            get => _activeStoreType;
            private set => SetValue(nameof(ActiveStoreType), ref _activeStoreType, value);
        }

        /// <summary>The active transition: the chosen one when that is active and kept, else the automatic one.</summary>
        public TransitionParameters GetTransition(TransitionSet set)
        {
            return ActiveStoreType == TransitionStoreType.Advanced && StoredAdvancedParameters != null && set.Transitions.Any(t => t.Name == StoredAdvancedParameters.Name)
                ? StoredAdvancedParameters
                : StoredAutoParameters;
        }

        /// <summary>Keeps a new choice: of the automatic kind it changes the automatic one, else it becomes the chosen one.</summary>
        public void StoreTransition(TransitionParameters parameters)
        {
            if (parameters == null || parameters.Name == StoredAutoParameters.Name)
            {
                if (parameters != null)
                {
                    StoredAutoParameters = parameters;
                }
                ActiveStoreType = TransitionStoreType.Auto;
                return;
            }
            StoredAdvancedParameters = parameters;
            ActiveStoreType = TransitionStoreType.Advanced;
        }
    }
}
