using System.Collections;
using System.Windows;

namespace Pro.Editor.Macros
{
    /// <summary>What was dropped on a list, where: the element dropped on (or null), and before or outside it.</summary>
    public class DropParameter
    {
        public FrameworkElement Target { get; set; }

        public IEnumerable DroppedItems { get; set; }

        public bool DropBefore { get; set; }

        public bool DropOutside { get; set; }
    }
}
