using System.Collections.Generic;

namespace Pro.Common.Collections
{
    /// <summary>A list that items are cut from and pasted into through the program's clipboard.</summary>
    public interface ICutPasteCollection<T> : Pro.Editor.IClipboardTarget<T>
    {
    }
}
