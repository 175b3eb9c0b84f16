/*
 * Plain static forms of two extension methods, passing their arguments on unchanged.
 */
using System;
using System.Collections.Generic;

namespace Pro.Common.Collections
{
    public static class IEnumerableExtensions
    {
        public static void ForEach<T>(IEnumerable<T> items, Action<T> action) => EnumerableExtensions.ForEach(items, action);

        public static IEnumerable<T> CloneItems<T>(IEnumerable<T> items) => CloneableExtensions.CloneItems(items);
    }
}
