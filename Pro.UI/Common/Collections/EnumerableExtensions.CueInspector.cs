using System;
using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Collections
{
    public static partial class EnumerableExtensions
    {
        /// <summary>The items mapped, made into a list at once.</summary>
        public static List<TOut> Collect<TIn, TOut>(this IEnumerable<TIn> items, Func<TIn, TOut> map)
        {
            return items.Select(map).ToList();
        }
    }
}
