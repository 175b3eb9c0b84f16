using System;

namespace ProPresenter.UI.Updates
{
    /// <summary>The answers to "go back to the production release?" while a beta runs.</summary>
    [Flags]
    public enum ProductionRestoreButton
    {
        Restore = 1,
        KeepBetas = 2
    }
}
