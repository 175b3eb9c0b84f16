using System.Collections.Generic;

namespace Pro.Common.Collections
{
    public static class CollectionExtensions
    {
        /// <summary>Adds the items; with distinct, only those not in the collection yet.</summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items, bool distinct = false)
        {
            foreach (var item in items)
            {
                if (!distinct || !collection.Contains(item))
                {
                    collection.Add(item);
                }
            }
        }
    }
}
