using System.Collections.Generic;

namespace Pro.Editor
{
    /// <summary>A collection that copied data can be pasted into.</summary>
    public interface IClipboardTarget<TData>
    {
        /// <summary>Inserts copies of the data after the item at the index (at the end when below zero); returns what was inserted.</summary>
        IEnumerable<TData> Paste(IEnumerable<TData> data, int index);
    }
}
