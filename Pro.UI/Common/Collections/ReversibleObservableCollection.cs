using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Pro.Common.Components.Reversibility;

namespace Pro.Common.Collections
{
    /// <summary>A list whose inserts, removes and moves made within a commit are recorded on its undo stack, which its items share.</summary>
    public class ReversibleObservableCollection<T> : ObservableCollection<T>
    {
        public UndoStack UndoStack { get; } = new UndoStack();

        /// <summary>Moves the items, in order, to the index.</summary>
        public void MoveTo(IEnumerable<T> items, int index)
        {
            foreach (var item in items.Where(Contains).ToList())
            {
                var from = IndexOf(item);
                var to = Math.Max(0, Math.Min(from < index ? index - 1 : index, Count - 1));
                Move(from, to);
                index = to + 1;
            }
        }

        /// <summary>Inserts the items, in order, at the index.</summary>
        public void PasteInto(IEnumerable<T> items, int index)
        {
            index = Math.Max(0, Math.Min(index, Count));
            foreach (var item in items.ToList())
            {
                Insert(index++, item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            if (item is ReversibleObject reversible)
            {
                reversible.UndoStack = UndoStack;
            }
            base.InsertItem(index, item);
            Record(() => Remove(item), () => Insert(Math.Min(index, Count), item));
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            Record(() => Insert(Math.Min(index, Count), item), () => Remove(item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            base.MoveItem(oldIndex, newIndex);
            Record(() => Move(newIndex, oldIndex), () => Move(oldIndex, newIndex));
        }

        protected override void ClearItems()
        {
            var items = this.ToList();
            base.ClearItems();
            Record(() => PasteInto(items, 0), Clear);
        }

        /// <summary>Changes outside a commit (loading, a document's own setup) are not undo steps.</summary>
        private void Record(Action undo, Action redo)
        {
            if (UndoStack.IsRecording)
            {
                UndoStack.Record(undo, redo);
            }
        }
    }
}
