/*
 * Tests whether a value equals any of the given values, using default equality.
 */
using System;
using System.Linq;

namespace Pro.Common.Collections
{
    public static class ObjectExtensions
    {
        public static bool IsAnyOf<T>(this T value, params T[] values) => values.Contains(value);
    }
}
