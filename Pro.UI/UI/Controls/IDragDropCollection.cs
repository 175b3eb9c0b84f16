using System.Collections.Generic;

namespace Pro.UI.Controls
{
    /// <summary>A collection that list controls drag items from and drop items into.</summary>
    public interface IDragDropCollection<T>
    {
        int IndexOf(T item);

        void DraggedFrom(IEnumerable<T> items);

        void DroppedInto(IEnumerable<T> items, int index);

        void MoveTo(IEnumerable<T> items, int index);
    }
}
