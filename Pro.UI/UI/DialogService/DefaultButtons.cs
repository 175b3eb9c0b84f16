using System;

namespace Pro.UI.DialogService
{
    /// <summary>
    /// The buttons a message dialog can show; the dialog answers with the one pressed.
    /// </summary>
    [Flags]
    public enum DefaultButtons
    {
        None = 0,
        OK = 1,
        Ok = OK,
        Cancel = 2,
        Yes = 4,
        No = 8,
        YesNo = Yes | No,
        Ignore = 16,
        Destructive = 32,
        Close = 64,
        Try = 128
    }
}
