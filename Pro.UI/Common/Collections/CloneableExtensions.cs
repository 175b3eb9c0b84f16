using System.Collections.Generic;
using System.Linq;
using Pro.Common.Components;

namespace Pro.Common.Collections
{
    public static class CloneableExtensions
    {
        /// <summary>Copies of the items.</summary>
        public static IEnumerable<T> CloneItems<T>(this IEnumerable<T> items) where T : ICloneable<T>
        {
            return items?.Select(i => i.Clone()).ToList();
        }
    }
}
