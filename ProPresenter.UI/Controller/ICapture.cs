using System;
using System.Collections.Generic;
using Pro.Common.Time;
using Pro.SerializationInterop.RVProtoData;
using ProPresenter.DO.Capture;
using ProPresenter.DO.OutputConfiguration;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller
{
    /// <summary>The capture and encoding engine of the native core, with the screens it can capture.</summary>
    public interface ICapture
    {
        event ScreenCaptureStatusChangedDelegate ScreenCaptureStatusChanged;

        AudienceScreenArrangementCollection AudienceScreens { get; }

        StageScreenArrangementCollection StageScreens { get; }

        CaptureSettings CaptureSettings { get; }

        ProResult StartScreenCapture(RecordRequest request, out int errorType);

        void StopScreenCapture(Guid streamID);

        void StopLocalScreenCapture(Guid streamID);

        void GetAvailableCodecs(Action<IEnumerable<ProCodec>> callback);

        /// <summary>What the screen previews show of the running capture; a null time when none runs.</summary>
        void UpdateCaptureInformation(TimeSlice? captureTimeLapse, string statusText, System.Windows.Media.Color stateColor);
    }
}
