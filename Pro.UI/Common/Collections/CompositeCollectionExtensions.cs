/*
 * Adds items to a WPF composite collection one by one, optionally leaving out those it already
 * holds.
 */
using System.Collections;
using System.Linq;
using System.Windows.Data;

namespace Pro.Common.Collections
{
    public static class CompositeCollectionExtensions
    {
        /// <summary>Adds the items, leaving out those already there when distinct.</summary>
        public static void AddRange(this CompositeCollection collection, IEnumerable items, bool distinct)
        {
            // The items are copied first, so adding does not disturb the reading when the sequence
            // is the collection itself.
            foreach (var item in items.Cast<object>().ToList())
            {
                if (!distinct || !collection.Contains(item))
                {
                    collection.Add(item);
                }
            }
        }
    }
}
