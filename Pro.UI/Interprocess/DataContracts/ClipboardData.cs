using System;
using System.Collections.Generic;

namespace Pro.Interprocess.DataContracts
{
    /// <summary>What the program's clipboard holds: copies of items of one type.</summary>
    public class ClipboardData
    {
        public ClipboardData(Type itemType, IReadOnlyList<object> items)
        {
            ItemType = itemType;
            Items = items;
        }

        public Type ItemType { get; }

        public IReadOnlyList<object> Items { get; }
    }
}
