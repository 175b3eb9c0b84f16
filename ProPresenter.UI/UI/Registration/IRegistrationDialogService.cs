using System;
using Pro.Registration;
using Pro.UI.DialogService;
using ProPresenter.DO.Web;

namespace ProPresenter.UI.Registration
{
    /// <summary>The windows and questions of registration.</summary>
    public interface IRegistrationDialogService
    {
        void ShowRegistrationWindow(bool showRegistrationInput, bool isRegistered);

        void CloseRegistrationWindow();

        /// <summary>Shows the in-app store; returns once it is closed, with its answer in the registration's CurrentHeaders.</summary>
        void ShowPurchaseWindow(InAppStoreType inAppStoreType);

        void ShowRegisterError(RegistrationResult result);

        RegisterButtons? ShowNoSeatsAvailable();

        RegisterButtons? ShowChangeNoSeatsAvailable();

        DefaultButtons? ShowSwitchActiveSeat();

        void ShowExpiringSoon(DateTime maintenanceExpirationDate);

        UnsupportedLicenseButtons? ShowUnsupportedBuild(string latestAvailableVersion);

        void Downgrade();

        string GetRenewRemainingDaysButtonLabel(int days);

        string GetRenewWindowTitle();
    }
}
