/*
 * Gives the rest of the app screen capture control by passing start, stop and codec calls straight
 * to ProCore and reading the screen arrangements from OutputVault. The capture settings object is
 * created on first access and reused after that. The status event is not stored here: handlers are
 * added to and removed from ProCore's own event directly.
 */
using ProPresenter.DO;
using System;
using System.Collections.Generic;
using Pro.Common.Time;
using Pro.SerializationInterop.RVProtoData;
using ProPresenter.DO.Capture;
using ProPresenter.DO.OutputConfiguration;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.Controller
{
    public partial class CoreManager : ICapture
    {
        private CaptureSettings _captureSettings;

        public event ScreenCaptureStatusChangedDelegate ScreenCaptureStatusChanged
        {
            add { ProCore.ScreenCaptureStatusChanged += value; }
            remove { ProCore.ScreenCaptureStatusChanged -= value; }
        }

        public AudienceScreenArrangementCollection AudienceScreens => OutputVault.AudienceScreenArrangementCollection;

        public StageScreenArrangementCollection StageScreens => OutputVault.StageScreenArrangementCollection;

        /// <summary>The capture streams, read from their file on first use.</summary>
        public CaptureSettings CaptureSettings => _captureSettings ??= new CaptureSettings();

        public ProResult StartScreenCapture(RecordRequest request, out int errorType) => ProCore.StartScreenCapture(request, out errorType);

        public void StopScreenCapture(Guid streamID) => ProCore.StopScreenCapture(streamID);

        public void StopLocalScreenCapture(Guid streamID) => ProCore.StopLocalScreenCapture(streamID);

        /// <summary>
        /// The codec list is fetched synchronously, and the callback runs on the calling thread
        /// before this method returns.
        /// </summary>
        public void GetAvailableCodecs(Action<IEnumerable<ProCodec>> callback) => callback(ProCore.GetAvailableCodecs());

        public void UpdateCaptureInformation(TimeSlice? captureTimeLapse, string statusText, System.Windows.Media.Color stateColor)
        {
            // Packs the color into one 32-bit ARGB value with alpha in the top byte, so A=255,
            // R=16, G=32, B=64 gives 0xFF102040. A null time lapse is sent as a null TimeSpan.
            ProCore.CaptureInformation = (captureTimeLapse?.ToTimeSpan(), statusText, (uint)(stateColor.A << 24 | stateColor.R << 16 | stateColor.G << 8 | stateColor.B));
        }
    }
}
