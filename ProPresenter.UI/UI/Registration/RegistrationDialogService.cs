/*
 * Implements the registration dialogs over one registration view model. A single registration
 * window is created on first use and reused. The in-app store runs through the static
 * StorePresenter hook or as a modal window, and its headers are then copied back to the view
 * model. Each question is a localized message dialog with its own buttons and default answer.
 */
using System;
using Pro.Localization;
using Pro.Registration;
using Pro.UI.DialogService;
using ProPresenter.DO.Web;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.UI.Registration
{
    /// <summary>Shows the registration window, the in-app store and the questions of registration.</summary>
    public class RegistrationDialogService : IRegistrationDialogService
    {
        private readonly IRegistrationVM _registrationVM;
        private readonly Action _downgrade;
        /// <summary>
        /// Created by ShowRegistrationWindow on first use and kept; the window hides rather than
        /// closes, so the same instance can be shown again.
        /// </summary>
        private RegistrationWindow _window;

        public RegistrationDialogService(IRegistrationVM registrationVM, Action downgrade)
        {
            _registrationVM = registrationVM;
            _downgrade = downgrade;
        }

        /// <summary>Shows the store instead of its window when set (as a user would use it).</summary>
        public static Action<InAppStoreVM> StorePresenter { get; set; }

        public void ShowRegistrationWindow(bool showRegistrationInput, bool isRegistered)
        {
            _window ??= new RegistrationWindow { DataContext = _registrationVM };
            // Input is offered only to an unregistered user who asked for it, so (true, true)
            // opens the window without focusing the name field.
            _window.Open(showRegistrationInput && !isRegistered);
        }

        public void CloseRegistrationWindow()
        {
            // Does nothing when the window was never created.
            _window?.Hide();
        }

        public void ShowPurchaseWindow(InAppStoreType inAppStoreType)
        {
            var store = new InAppStoreVM(inAppStoreType, _registrationVM.RegistrationName);
            if (StorePresenter != null)
            {
                // StorePresenter is static, so one presenter set there affects every instance; it
                // must return only after the store is done, since the headers are read right after
                // it.
                StorePresenter(store);
            }
            else
            {
                ShowStoreWindow(store);
            }
            // Null when no order was sent, for example when the store was closed without ordering;
            // that null replaces any earlier headers.
            _registrationVM.CurrentHeaders = store.Headers;
        }

        private static void ShowStoreWindow(InAppStoreVM store)
        {
            new InAppStoreWindow { DataContext = store }.ShowDialog();
        }

        public void ShowRegisterError(RegistrationResult result)
        {
            // The message key is built from the result's name, so the message differs for each
            // RegistrationResult value.
            MessageDialogService.ShowDialog(LocalizedStrings.Get("REGISTRATION_ERROR_title"), LocalizedStrings.Get($"REGISTRATION_ERROR_{result}_message"), DefaultButtons.Ok, DefaultButtons.Ok);
        }

        public RegisterButtons? ShowNoSeatsAvailable()
        {
            return MessageDialogService.ShowDialog(LocalizedStrings.Get("REGISTRATION_NO_SEATS_title"), LocalizedStrings.Get("REGISTRATION_NO_SEATS_message"),
                RegisterButtons.Yes | RegisterButtons.No | RegisterButtons.Cancel, RegisterButtons.Yes);
        }

        public RegisterButtons? ShowChangeNoSeatsAvailable()
        {
            return MessageDialogService.ShowDialog(LocalizedStrings.Get("REGISTRATION_NO_SEATS_title"), LocalizedStrings.Get("REGISTRATION_CHANGE_NO_SEATS_message"),
                RegisterButtons.Yes | RegisterButtons.Cancel, RegisterButtons.Yes);
        }

        public DefaultButtons? ShowSwitchActiveSeat()
        {
            // Defaults to Cancel, unlike the other questions, which default to their first choice.
            return MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("REGISTRATION_SWITCH_PASSIVE_SEAT_message"), DefaultButtons.Ok | DefaultButtons.Cancel, DefaultButtons.Cancel);
        }

        public void ShowExpiringSoon(DateTime maintenanceExpirationDate)
        {
            MessageDialogService.ShowDialog(GetRenewWindowTitle(), LocalizedStrings.Get("REGISTRATION_EXPIRING_SOON_message", maintenanceExpirationDate.ToLongDateString()), DefaultButtons.Ok, DefaultButtons.Ok);
        }

        public UnsupportedLicenseButtons? ShowUnsupportedBuild(string latestAvailableVersion)
        {
            return MessageDialogService.ShowDialog(string.Empty, LocalizedStrings.Get("REGISTRATION_UNSUPPORTED_BUILD_message", latestAvailableVersion),
                UnsupportedLicenseButtons.Update | UnsupportedLicenseButtons.Downgrade | UnsupportedLicenseButtons.Close, UnsupportedLicenseButtons.Update);
        }

        public void Downgrade()
        {
            // Does nothing when the service was built without a downgrade action.
            _downgrade?.Invoke();
        }

        public string GetRenewRemainingDaysButtonLabel(int days) => LocalizedStrings.Get("REGISTRATION_RENEW_REMAINING_DAYS_button", days);

        public string GetRenewWindowTitle() => LocalizedStrings.Get("REGISTRATION_RENEW_title");
    }
}
