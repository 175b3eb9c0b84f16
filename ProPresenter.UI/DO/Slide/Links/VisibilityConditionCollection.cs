using System.Collections.ObjectModel;
using Pro.Common.Components.Reversibility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The conditions of a visibility link: at least one always stays.</summary>
    public class VisibilityConditionCollection : ObservableCollection<VisibilityCondition>
    {
        private readonly ReversibleObject _owner;

        public VisibilityConditionCollection(ReversibleObject owner)
        {
            _owner = owner;
            Add(new VisibilityCondition(owner));
        }

        public void AddCondition()
        {
            var condition = new VisibilityCondition(_owner);
            Add(condition);
            _owner.UndoStack?.Record(() => Remove(condition), () => Add(condition));
        }

        /// <summary>Removes the condition unless it is the last one; false if kept.</summary>
        public bool RemoveCondition(VisibilityCondition condition)
        {
            var index = IndexOf(condition);
            if (Count <= 1 || index < 0)
            {
                return false;
            }
            RemoveAt(index);
            _owner.UndoStack?.Record(() => Insert(index, condition), () => Remove(condition));
            return true;
        }
    }
}
