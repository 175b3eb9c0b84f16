using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Collections
{
    public static class CollectionExtensions
    {
        /// <summary>Adds the items; with distinct, only those not in the collection yet.</summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items, bool distinct = false)
        {
            foreach (var item in items)
            {
                if (!distinct || !collection.Contains(item))
                {
                    collection.Add(item);
                }
            }
        }

        /// <summary>The item before the given one; the default when it is first or not there.</summary>
        public static T GetPrevious<T>(this IEnumerable<T> items, T item)
        {
            var list = items.ToList();
            var index = list.IndexOf(item);
            return index > 0 ? list[index - 1] : default;
        }

        /// <summary>The item after the given one; the default when it is last or not there.</summary>
        public static T GetNext<T>(this IEnumerable<T> items, T item)
        {
            var list = items.ToList();
            var index = list.IndexOf(item);
            return index >= 0 && index < list.Count - 1 ? list[index + 1] : default;
        }
    }
}
