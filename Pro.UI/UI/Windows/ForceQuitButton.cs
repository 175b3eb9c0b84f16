using System;

namespace Pro.UI.Windows
{
    /// <summary>The answers to quitting while a stream runs or files still upload.</summary>
    [Flags]
    public enum ForceQuitButton
    {
        Cancel = 1,
        WaitForQuitResiStream = 2,
        WaitForQuitResiFile = 4,
        QuitAfterResiStream = 8,
        QuitAfterResiFile = 16,
        QuitImmediately = 32,
        Abort = 64
    }
}
