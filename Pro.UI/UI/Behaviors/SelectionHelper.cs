using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Pro.UI.Behaviors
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
    }
}
