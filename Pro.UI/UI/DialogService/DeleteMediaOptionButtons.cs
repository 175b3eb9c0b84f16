using System;

namespace Pro.UI.DialogService
{
    /// <summary>The answers when media is removed: keep its files, delete them too, or cancel.</summary>
    [Flags]
    public enum DeleteMediaOptionButtons
    {
        KeepCounterparts = 1,
        DeleteCounterparts = 2,
        Cancel = 4
    }
}
