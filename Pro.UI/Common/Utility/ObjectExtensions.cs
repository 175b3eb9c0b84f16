using System;
using System.Linq;

namespace Pro.Common.Utility
{
    public static class ObjectExtensions
    {
        public static bool IsAnyOf<T>(this T value, params T[] values) => values.Contains(value);
    }
}
