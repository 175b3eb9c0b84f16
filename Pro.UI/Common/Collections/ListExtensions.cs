/*
 * Adds, removes and finds items in collections and sequences, one item at a time.
 */
using System.Collections.Generic;

namespace Pro.Common.Collections
{
    public static class ListExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        public static void RemoveRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                // Each call removes at most one match; an item that is not there is skipped.
                collection.Remove(item);
            }
        }

        /// <summary>The position of the item in the sequence, or -1.</summary>
        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            // Counts positions in enumeration order using default equality; the first match wins,
            // so 5 in [3, 5, 5] gives 1.
            var index = 0;
            foreach (var i in items)
            {
                if (EqualityComparer<T>.Default.Equals(i, item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Yields the single item lazily, when the sequence is read.
        /// </summary>
        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            yield return item;
        }
    }
}
