using System;
using System.Collections.Generic;
using System.ComponentModel;
using Pro.Common.OAuth;
using Pro.DO.Storage;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Resi;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO.Capture
{
    /// <summary>Starts and stops the capture of a screen and reports how it goes.</summary>
    public interface ICaptureService : INotifyPropertyChanged
    {
        event ScreenCaptureStatusChangedDelegate ScreenCaptureStatusChanged;

        /// <summary>Raised when a setting of the stream changes.</summary>
        event Action StreamPropertyChanged;

        Stream Stream { get; }

        AudienceScreenArrangementCollection AudienceScreens { get; }

        StageScreenArrangementCollection StageScreens { get; }

        CaptureStatus CaptureStatus { get; }

        bool IsLive { get; }

        State State { get; }

        string StatusText { get; }

        string StreamStatusText { get; }

        string ResiStreamStatusText { get; }

        string CaptureTimeLapse { get; }

        string StartStopButtonLabel { get; }

        RelativePath CaptureFile { get; set; }

        CredentialState AuthorizationState { get; }

        bool PluginStarted { get; }

        ErrorCode ErrorCodes { get; }

        IEnumerable<Codec> GetAvailableCodecs(DestinationType destination);

        bool CanStartCapture();

        /// <summary>Why the capture can't start now; null when it can.</summary>
        string GetStartRefusalReason();

        bool CanStopCapture();

        void StartScreenCapture();

        void StopScreenCapture();

        /// <summary>Stops only the copy on disk of an RTMP stream.</summary>
        void StopLocalCapture();

        void CheckResumeCapture();

        void RemoveLastCaptureInfo();
    }
}
