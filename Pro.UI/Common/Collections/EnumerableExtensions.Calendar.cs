using System;
using System.Collections;
using System.Linq;

namespace Pro.Common.Collections
{
    public static partial class EnumerableExtensions
    {
        /// <summary>The first item of type T that matches the predicate, or null.</summary>
        public static T FirstOrDefaultOf<T>(this IEnumerable items, Func<T, bool> predicate = null)
        {
            return items == null ? default : items.OfType<T>().FirstOrDefault(predicate ?? (_ => true));
        }
    }
}
