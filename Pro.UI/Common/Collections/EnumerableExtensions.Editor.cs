using System;
using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Collections
{
    public static partial class EnumerableExtensions
    {
        /// <summary>Whether no item matches.</summary>
        public static bool None<T>(this IEnumerable<T> items, Func<T, bool> predicate) => !items.Any(predicate);
    }
}
