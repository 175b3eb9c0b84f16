using System.Collections.Specialized;
using ProPresenter.DO.Web;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IRegistrationVM
    {
        bool IsRegistered { get; }

        string RegistrationName { get; }

        /// <summary>What the in-app store answered: purchase done, trial started, a name and unlock code to register with.</summary>
        NameValueCollection CurrentHeaders { get; set; }

        void OnShowRegistration(bool showRegistrationInput = false);

        void OnShowPurchase(InAppStoreType inAppStoreType);

        void CloseRegistration();
    }
}
