using System;
using System.Collections.Generic;
using System.Linq;

namespace Pro.Common.Strings
{
    public static class StringExtensions
    {
        /// <summary>The name, or the name with the first free number after it when an item already has it.</summary>
        public static string DuplicateName<T>(string name, IEnumerable<T> items, Func<T, string> nameOf)
        {
            var names = new HashSet<string>(items.Select(nameOf), StringComparer.OrdinalIgnoreCase);
            if (!names.Contains(name))
            {
                return name;
            }
            var number = 2;
            while (names.Contains(name + " " + number))
            {
                number++;
            }
            return name + " " + number;
        }
    }
}
