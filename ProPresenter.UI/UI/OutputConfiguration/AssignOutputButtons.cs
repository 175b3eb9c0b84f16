using System;

namespace ProPresenter.UI.OutputConfiguration
{
    /// <summary>The answers when a device is already in use by another screen.</summary>
    [Flags]
    public enum AssignOutputButtons
    {
        None = 0,
        Cancel = 1,
        /// <summary>Take the device from the other screens.</summary>
        AssignScreenNone = 2,
        /// <summary>Leave it on the other screens too: they show on it alike.</summary>
        Mirror = 4,
        Accept = AssignScreenNone
    }
}
