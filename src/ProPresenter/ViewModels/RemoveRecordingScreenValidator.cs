/*
 * Approves removal of a screen, prompting for confirmation only when capture is live and the
 * target is the capture screen.
 */
using Pro.Localization;
using Pro.UI.DialogService;
using ProPresenter.DO.OutputConfiguration;

namespace ProPresenter.ViewModels
{
	public class RemoveRecordingScreenValidator : IRemoveScreenValidator
	{
		private readonly CaptureVM _recordingVM;

		public RemoveRecordingScreenValidator(CaptureVM recordingVM)
		{
			_recordingVM = recordingVM;
		}

		public bool CanRemoveScreen(ScreenArrangementBase target)
		{
			bool ConfirmDelete()
			{
				var result = MessageDialogService.ShowDialog(
					LocalizedStrings.Get("SCREEN_CONFIGURATION_DELETE_RECORDING_SCREEN_ALERT_message"),
					string.Format(LocalizedStrings.Get("SCREEN_CONFIGURATION_DELETE_RECORDING_SCREEN_ALERT_info"), target.Name),
					RemoveScreenButtons.DELETE | RemoveScreenButtons.CANCEL,
					RemoveScreenButtons.DELETE);

				return result == RemoveScreenButtons.DELETE;
			}

			// Short-circuiting shows the dialog only when both earlier checks fail, and any choice
			// other than Delete blocks removal.
			return !_recordingVM.IsLive || target.ID != _recordingVM.ScreenID || ConfirmDelete();
		}
	}
}
