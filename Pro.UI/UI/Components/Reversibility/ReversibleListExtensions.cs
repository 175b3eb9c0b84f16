/*
 * Makes list inserts, removals and reorders, then records undo and redo actions for them on the
 * given stack. A null stack just makes the change.
 */
using System.Collections.Generic;
using Pro.Common.Components.Reversibility;

namespace Pro.UI.Components.Reversibility
{
    /// <summary>Changes to a list that go on an undo stack.</summary>
    public static class ReversibleListExtensions
    {
        public static void InsertReversibly<T>(this IList<T> list, int index, T item, UndoStack stack)
        {
            list.Insert(index, item);
            stack?.Record(() => list.Remove(item), () => list.Insert(index, item));
        }

        public static bool RemoveReversibly<T>(this IList<T> list, T item, UndoStack stack)
        {
            // An item that is not in the list is left alone; nothing is recorded and the method
            // returns false.
            var index = list.IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            list.RemoveAt(index);
            stack?.Record(() => list.Insert(index, item), () => list.Remove(item));
            return true;
        }

        /// <summary>Puts the items in the order given, as one change.</summary>
        public static void ReorderReversibly<T>(this IList<T> list, IList<T> order, UndoStack stack)
        {
            // Both lists are copied first, so the recorded actions hold snapshots that later
            // changes to list or order cannot alter.
            var old = new List<T>(list);
            var now = new List<T>(order);
            Refill(list, now);
            stack?.Record(() => Refill(list, old), () => Refill(list, now));
        }

        private static void Refill<T>(IList<T> list, IList<T> items)
        {
            // Clears and refills in place, so the caller's list instance stays the same object.
            list.Clear();
            foreach (var item in items)
            {
                list.Add(item);
            }
        }
    }
}
