using System;

namespace ProPresenter.ViewModels.Capture
{
    /// <summary>The answers to a low disk while capturing.</summary>
    [Flags]
    public enum DiskWarningButtons
    {
        Stop = 1,
        StopBackupOnly = 2,
        Continue = 4,
        StopRecording = Stop | Continue,
        StreamAndRecord = Stop | StopBackupOnly | Continue
    }
}
