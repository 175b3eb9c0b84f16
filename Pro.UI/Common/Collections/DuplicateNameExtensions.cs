using System;
using System.Collections.Generic;
using Pro.Common.Strings;

namespace Pro.Common.Collections
{
    public static class DuplicateNameExtensions
    {
        /// <summary>The name, or the name with the first free number after it when an item already has it ("Timer 2").</summary>
        public static string DuplicateName<T>(this string name, IEnumerable<T> items, Func<T, string> nameOf)
            => StringExtensions.DuplicateName(name, items, nameOf);
    }
}
