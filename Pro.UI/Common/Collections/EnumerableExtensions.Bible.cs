/*
 * Filters one value out of a sequence by default equality, lazily; every equal occurrence is left
 * out.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Collections
{
    public static partial class EnumerableExtensions
    {
        /// <summary>The items but the one given.</summary>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> items, T item)
        {
            return items.Where(i => !EqualityComparer<T>.Default.Equals(i, item));
        }
    }
}
