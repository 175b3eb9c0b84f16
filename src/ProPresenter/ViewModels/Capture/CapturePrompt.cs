/*
 * Shows modal message dialogs for capture problems: critical and low disk space, failures to start
 * capture, and a failure to start a Resi stream. Each method builds localized text and passes it
 * to MessageDialogService.ShowDialog. Only the low-space prompt returns the user's choice to its
 * caller.
 */
using Pro.Localization;
using Pro.UI.DialogService;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.ViewModels.Capture
{
    public class CapturePrompt : ICapturePrompt
    {
        public void ShowCritical()
        {
            // Cancel is passed as both the button set and the fourth argument, and no response is
            // read back.
            var criticalButtons = DefaultButtons.Cancel;
            MessageDialogService.ShowDialog(
                LocalizedStrings.Get("RECORDING_DISK_SPACE_CRITICAL_ALERT_message"),
                LocalizedStrings.Get("RECORDING_DISK_SPACE_CRITICAL_ALERT_info"), criticalButtons, criticalButtons);
        }

        public DiskWarningButtons ShowLowSpace(bool isStreaming)
        {
            // While streaming, the prompt offers the StreamAndRecord button set; otherwise it
            // offers StopRecording.
            var warningButtons = isStreaming ? DiskWarningButtons.StreamAndRecord : DiskWarningButtons.StopRecording;
            var resp = MessageDialogService.ShowDialog(
                LocalizedStrings.Get("RECORDING_DISK_SPACE_LOW_ALERT_message"),
                LocalizedStrings.Get("RECORDING_DISK_SPACE_LOW_ALERT_info"), warningButtons, DiskWarningButtons.Continue);
            // A null response falls back to Continue, the same value passed as the dialog's fourth
            // argument.
            return resp ?? DiskWarningButtons.Continue;
        }

        public void ShowStartCaptureError(ProResult result, int errorCode)
        {
            var ok = DefaultButtons.Cancel;
            // Insufficient disk space gets its own message. Any other result shows a generic start
            // error.
            if (result == ProResult.ProResult_DiskSpaceInsufficient)
            {
                MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("RECORDING_DISK_SPACE_INSUFFICIENT_ERROR_label"), ok, ok);
            }
            else
            {
                // errorCode is passed as a format argument to the localized string, so the number
                // appears in the text.
                MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("RECORDING_WINDOW_START_CAPTURE_ERROR_win32_label", errorCode), ok, ok);
            }
        }

        public void ShowResiStartStreamError()
        {
            var ok = DefaultButtons.Cancel;
            MessageDialogService.ShowDialog(LocalizedStrings.Get("RECORDING_WINDOW_START_RESI_CAPTURE_ERROR_title"),
                LocalizedStrings.Get("RECORDING_WINDOW_START_RESI_CAPTURE_ERROR_message"), ok, ok);
        }
    }
}
