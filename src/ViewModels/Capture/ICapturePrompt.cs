using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.ViewModels.Capture
{
    /// <summary>What the capture asks or tells the user.</summary>
    public interface ICapturePrompt
    {
        void ShowCritical();

        /// <summary>Asks whether to stop, stop the copy on disk only (while streaming), or go on.</summary>
        DiskWarningButtons ShowLowSpace(bool isStreaming);

        void ShowStartCaptureError(ProResult result, int errorCode);

        void ShowResiStartStreamError();
    }
}
