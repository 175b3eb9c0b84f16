/*
 * Runs an action on each item of any sequence, in its order.
 */
using System;
using System.Collections.Generic;

namespace Pro.Common.Collections
{
    public static partial class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                // An exception from the action ends the loop there.
                action(item);
            }
        }
    }
}
