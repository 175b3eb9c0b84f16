/*
 * Short forms of two LINQ queries: whether a sequence has no items, and DistinctBy under the name
 * Distinct.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Collections
{
    public static partial class EnumerableExtensions
    {
        public static bool Empty<T>(this IEnumerable<T> items) => !items.Any();

        /// <summary>The items, the first of each key only.</summary>
        public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> items, Func<T, TKey> key) => items.DistinctBy(key);
    }
}
