/*
 * Type tests over untyped sequences, plus a filter that drops null references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Collections
{
    public static partial class EnumerableExtensions
    {
        /// <summary>Whether the sequence has items and every one is a T.</summary>
        public static bool AllOf<T>(this IEnumerable items)
        {
            // A null sequence counts as empty, so the result is false.
            var list = items?.Cast<object>().ToArray() ?? Array.Empty<object>();
            return list.Length > 0 && list.All(i => i is T);
        }

        public static bool AnyOf<T>(this IEnumerable items, Func<T, bool> predicate = null)
        {
            // With no predicate, this is true when any item is a T.
            return items.OfType<T>().Any(i => predicate == null || predicate(i));
        }

        public static IEnumerable<T> NonNull<T>(this IEnumerable<T> items) where T : class
        {
            return items.Where(i => i != null);
        }
    }
}
