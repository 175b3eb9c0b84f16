using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components;

namespace Pro.Common.Collections
{
    public static class CloneableExtensions
    {
        /// <summary>Copies of the items, in their order: each by its typed Clone, else by System.ICloneable.</summary>
        public static IEnumerable<T> CloneItems<T>(this IEnumerable<T> items)
        {
            return items?.Select(i => i is ICloneable<T> cloneable ? cloneable.Clone() : (T)((System.ICloneable)i).Clone()).ToList();
        }

        /// <summary>Inserts copies of the items at the index; returns the copies.</summary>
        public static IEnumerable<T> PasteCopies<T>(this ReversibleObservableCollection<T> collection, IEnumerable<T> items, int index) where T : ICloneable<T>
        {
            var copies = items.CloneItems().ToList();
            collection.PasteInto(copies, index);
            return copies;
        }
    }
}
