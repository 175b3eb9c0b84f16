using System;

namespace Pro.UI.DialogService
{
    [Flags]
    public enum DefaultButtons
    {
        Ok = 1,
        OK = Ok,
        Cancel = 2,
        Ignore = 16,
        Destructive = 32,
        Close = 4,
        Yes = 64,
        No = 128,
        YesNo = Yes | No
    }
}
