using System;

namespace Pro.UI.Windows
{
    /// <summary>The answers to quitting while a stream runs or files still upload, and the sets of them each case offers.</summary>
    [Flags]
    public enum ForceQuitButton
    {
        Cancel = 1,
        QuitAfterResiStream = 2,
        QuitAfterResiFile = 4,
        QuitImmediately = 8,
        Abort = 16,
        WaitForQuitResiStream = Cancel | QuitAfterResiStream | QuitImmediately,
        WaitForQuitResiFile = Cancel | QuitAfterResiFile | QuitImmediately
    }
}
