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
        Yes = 4,
        No = 8,
        YesNo = Yes | No
    }
}
