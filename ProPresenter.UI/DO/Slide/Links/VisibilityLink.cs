/*
 * Decides whether an element shows. When the link is off or its criterion is Disabled, the element
 * always shows; otherwise Any needs one true condition and All needs every one. Setting changes
 * and condition edits all go on the shared owner's undo stack, and IsVisible is worked out anew on
 * each read.
 */
using System.Linq;
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>Shows an element only while its conditions hold (any or all of them); changes go on the element's undo stack.</summary>
    public class VisibilityLink : NotifyPropertyChangedBase
    {
        private readonly ReversibleObject _owner;
        private bool _isEnabled;
        /// <summary>
        /// All is the default. A newly enabled link therefore hides the element, because its single
        /// starting condition watches nothing and is false.
        /// </summary>
        private VisibilityCriterion _criterion = VisibilityCriterion.All;

        public VisibilityLink(ReversibleObject owner)
        {
            _owner = owner;
            Conditions = new VisibilityConditionCollection(owner);
        }

        public VisibilityConditionCollection Conditions { get; }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => Set(ref _isEnabled, value, v => IsEnabled = v, nameof(IsEnabled));
        }

        public VisibilityCriterion Criterion
        {
            get => _criterion;
            set => Set(ref _criterion, value, v => Criterion = v, nameof(Criterion));
        }

        /// <summary>Whether the element shows now.</summary>
        public bool IsVisible =>
            !IsEnabled || Criterion == VisibilityCriterion.Disabled ||
            (Criterion == VisibilityCriterion.Any ? Conditions.Any(c => c.IsTrue) : Conditions.All(c => c.IsTrue));

        /// <summary>
        /// Shared setter that records the old and new value, which are applied back through the
        /// property's own setter passed as apply.
        /// </summary>
        private void Set<T>(ref T field, T value, System.Action<T> apply, string name)
        {
            var old = field;
            if (SetValue(name, ref field, value))
            {
                _owner.UndoStack?.Record(() => apply(old), () => apply(value));
            }
        }
    }
}
