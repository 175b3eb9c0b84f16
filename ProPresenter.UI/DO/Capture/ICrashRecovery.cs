using System;

namespace ProPresenter.DO.Capture
{
    /// <summary>Keeps what a running capture needs to start again after the program crashed.</summary>
    public interface ICrashRecovery
    {
        /// <summary>Raised to start the capture again once its settings are back.</summary>
        event Action StartCapture;

        /// <summary>Whether no capture was left running.</summary>
        bool CaptureStopped { get; }

        /// <summary>False while a capture left running by a crash waits to be resumed.</summary>
        bool CanStart { get; }

        DestinationType LastCaptureDestinationType { get; }

        /// <summary>The settings of the capture left running, serialized; null when none.</summary>
        string LastCapture { get; }

        void SaveLastCaptureInfo();

        void RemoveLastCaptureInfo();

        /// <summary>Puts back the settings of the capture left running and starts it again.</summary>
        void CheckResumeCapture();
    }
}
