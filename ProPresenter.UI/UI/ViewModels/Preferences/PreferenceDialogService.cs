/*
 * Each method looks up a fixed localization key and shows the resulting text as an alert through
 * the static MessageDialogService.
 */
using Pro.Localization;
using Pro.UI.DialogService;

namespace ProPresenter.UI.ViewModels.Preferences
{
    /// <summary>Tells the preferences window's messages in a message dialog.</summary>
    public class PreferenceDialogService : IPreferenceDialogService
    {
        public void ShowPasswordRequired() => MessageDialogService.ShowAlert(LocalizedStrings.Get("NETWORK_PREFERENCES_PASSWORD_REQUIRED_message"));

        public void ShowPwdIdentical() => MessageDialogService.ShowAlert(LocalizedStrings.Get("NETWORK_PREFERENCES_PASSWORD_IDENTICAL_message"));
    }
}
