/*
 * Asks the user to confirm unregistering through a simple modal message showing a localized alert.
 */
using Pro.Localization;
using Pro.UI.DialogService;

namespace ProPresenter.ViewModels.Preferences.Resi
{
	public class ResiPrompt : IResiPrompt
	{
		public bool ConfirmLogout()
		{
			return MessageDialogService.ShowSimpleContent(string.Empty, LocalizedStrings.Get("RESI_PREFERENCES_UNREGISTER_ALERT_label"), true);
		}
	}
}
