/*
 * Whether every item of others is in items, ignoring order and counts; empty others gives true.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Collections
{
    public static partial class EnumerableExtensions
    {
        public static bool ContainsAll<T>(this IEnumerable<T> items, IEnumerable<T> others)
        {
            var set = items.ToList();
            return others.All(set.Contains);
        }
    }
}
