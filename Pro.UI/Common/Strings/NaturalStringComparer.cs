/*
 * Compares items by a name that a delegate takes from each, splitting names into runs of text and
 * runs of digits so numbers compare by value. The generic Compare turns a null name into an empty
 * one; the non-generic Compare serves callers that sort plain objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Pro.Common.Strings
{
    /// <summary>Orders items by a name, numbers within it by value ("Song 2" before "Song 10").</summary>
    public class NaturalStringComparer<T> : IComparer<T>, IComparer
    {
        private readonly Func<T, string> _nameOf;

        public NaturalStringComparer(Func<T, string> nameOf)
        {
            _nameOf = nameOf;
        }

        public int Compare(T x, T y) => CompareNames(_nameOf(x) ?? string.Empty, _nameOf(y) ?? string.Empty);

        /// <summary>
        /// Returns 0 when either argument is not a T, so such a pair counts as equal.
        /// </summary>
        int IComparer.Compare(object x, object y) => x is T a && y is T b ? Compare(a, b) : 0;

        private static int CompareNames(string a, string b)
        {
            // The capturing group keeps the digit runs in the result, so "Song 10" splits into
            // "Song ", "10" and an empty tail.
            var left = Regex.Split(a, @"(\d+)");
            var right = Regex.Split(b, @"(\d+)");
            for (var i = 0; i < Math.Min(left.Length, right.Length); i++)
            {
                // Both parts parse only where each name has a digit run, so "2" against "10"
                // compares 2 with 10 instead of putting "10" first as text order would. Runs too
                // long for a long fall back to text order.
                var result = long.TryParse(left[i], out var l) && long.TryParse(right[i], out var r) ? l.CompareTo(r) : string.Compare(left[i], right[i], StringComparison.CurrentCultureIgnoreCase);
                if (result != 0)
                {
                    return result;
                }
            }
            // When every shared part is equal, the name with fewer parts sorts first.
            return left.Length.CompareTo(right.Length);
        }
    }
}
