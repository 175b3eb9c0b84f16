using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Pro.UI.Components
{
    /// <summary>What a click on an item of a list selects, as list views do with Ctrl and Shift.</summary>
    public static class SelectionHelper<T>
    {
        public static IEnumerable<T> FindSelectedItems(IEnumerable<T> items, IEnumerable<T> selected, T clicked, ModifierKeys modifiers)
        {
            var all = items.ToList();
            var current = selected.ToList();
            if (modifiers.HasFlag(ModifierKeys.Control))
            {
                return current.Contains(clicked) ? current.Where(i => !Equals(i, clicked)) : current.Append(clicked);
            }
            if (modifiers.HasFlag(ModifierKeys.Shift) && current.Any())
            {
                int from = all.IndexOf(current.First()), to = all.IndexOf(clicked);
                return all.Skip(System.Math.Min(from, to)).Take(System.Math.Abs(to - from) + 1);
            }
            return new[] { clicked };
        }

        /// <summary>Shift with an arrow key: moves the far end of the selection (away from where it started) one item on.</summary>
        public static IEnumerable<T> FindSelectedItems(IEnumerable<T> items, IEnumerable<T> selected, bool isForward, ModifierKeys modifiers)
        {
            var all = items.ToList();
            var indexes = selected.Select(i => all.IndexOf(i)).Where(i => i >= 0).ToList();
            if (!indexes.Any())
            {
                return Enumerable.Empty<T>();
            }
            int anchor = indexes.First(), far = anchor == indexes.Min() ? indexes.Max() : indexes.Min();
            far = System.Math.Clamp(far + (isForward ? 1 : -1), 0, all.Count - 1);
            return all.Skip(System.Math.Min(anchor, far)).Take(System.Math.Abs(far - anchor) + 1);
        }
    }
}
