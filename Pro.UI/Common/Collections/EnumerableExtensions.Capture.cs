using System;
using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Collections
{
    public static partial class EnumerableExtensions
    {
        /// <summary>The first item that the first predicate matches; failing that, the first that the next one matches, and so on.</summary>
        public static T FirstOrDefaultBy<T>(this IEnumerable<T> items, params Func<T, bool>[] predicates)
        {
            var list = items as IList<T> ?? items.ToList();
            foreach (var predicate in predicates)
            {
                foreach (var item in list)
                {
                    if (predicate(item))
                    {
                        return item;
                    }
                }
            }
            return default;
        }
    }
}
