using System;

namespace ProPresenter.UI.Registration
{
    /// <summary>The answers when the licence doesn't cover the running build.</summary>
    [Flags]
    public enum UnsupportedLicenseButtons
    {
        Update = 1,
        Downgrade = 2,
        Close = 4
    }
}
