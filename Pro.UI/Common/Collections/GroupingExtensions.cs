using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Collections
{
    public static class GroupingExtensions
    {
        /// <summary>A group as its key and its items: foreach (var (key, items) in groups).</summary>
        public static void Deconstruct<TKey, T>(this IGrouping<TKey, T> group, out TKey key, out IEnumerable<T> items)
        {
            key = group.Key;
            items = group;
        }
    }
}
