/*
 * Holds one condition of a visibility link: the linked object it watches and whether that object's
 * test holds now. Each real change of the watched object is recorded on the owner's undo stack.
 */
using Pro.Common.Components;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>One condition of a visibility link; false while it watches nothing.</summary>
    public class VisibilityCondition : NotifyPropertyChangedBase
    {
        private readonly ReversibleObject _owner;
        private LinkedVisibilityObjectBase _linkedObject;

        public VisibilityCondition(ReversibleObject owner)
        {
            _owner = owner;
        }

        public LinkedVisibilityObjectBase LinkedObject
        {
            get => _linkedObject;
            set
            {
                var old = _linkedObject;
                // Records only when SetValue returns true, and the undo and redo actions go back
                // through this same setter.
                if (SetValue(nameof(LinkedObject), ref _linkedObject, value))
                {
                    _owner.UndoStack?.Record(() => LinkedObject = old, () => LinkedObject = value);
                }
            }
        }

        public bool IsTrue => LinkedObject?.IsTrue() == true;
    }
}
