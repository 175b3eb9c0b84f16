/*
 * Removes the items that match from a collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Collections
{
    public static class RemoveIfExtensions
    {
        /// <summary>Removes the items that match.</summary>
        public static void RemoveIf<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            // The matches are copied to a list first, so nothing is removed while Where still
            // enumerates.
            collection.Where(predicate).ToList().ForEach(i => collection.Remove(i));
        }
    }
}
