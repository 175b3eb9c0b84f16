using System.Collections.Generic;

namespace Pro.UI.Commands
{
    /// <summary>What was dropped on a list: files, where, and whether onto an item rather than between items.</summary>
    public class DropCommandParameters
    {
        public IEnumerable<string> Files { get; set; } = new string[0];

        public int DropIndex { get; set; }

        public bool IsDropInside { get; set; }
    }
}
