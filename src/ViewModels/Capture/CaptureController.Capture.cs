/*
 * Counts the capture as busy while its status is not NotCapturing or while it is live.
 */
using ProPresenter.DO.Capture;

namespace ProPresenter.ViewModels.Capture
{
    public partial class CaptureController
    {
        public string GetStartRefusalReason() =>
            CaptureStartCheck.GetRefusalReason(_capture, _resiController, CaptureStatus != CaptureStatus.NotCapturing || IsLive);
    }
}
