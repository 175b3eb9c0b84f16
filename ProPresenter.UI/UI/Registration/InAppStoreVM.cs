using System.Collections.Specialized;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.Localization;
using Pro.UI.Components;
using ProPresenter.DO.Web;
using Stubs.Services;

namespace ProPresenter.UI.Registration
{
    /// <summary>The in-app store, opened for one kind of order: it sends the order to the store and keeps its answer as the store page's headers.</summary>
    public class InAppStoreVM : NotifyPropertyChangedBase
    {
        public const string PurchaseCompleteKey = "purchasecomplete";
        public const string TrialSuccessfulKey = "trialsuccessful";

        private readonly string _registrationName;
        private string _status = string.Empty;

        public InAppStoreVM(InAppStoreType type, string registrationName)
        {
            Type = type;
            _registrationName = registrationName ?? string.Empty;
        }

        public InAppStoreType Type { get; }

        public string Title => LocalizedStrings.Get($"IN_APP_STORE_{Type}_title");

        /// <summary>What the store last answered.</summary>
        public string Status
        {
            get => _status;
            private set => SetValue(ref _status, value, nameof(Status));
        }

        /// <summary>The store's answer; null until an order was sent.</summary>
        public NameValueCollection Headers { get; private set; }

        public ICommand PurchaseCommand => new RelayCommand(OnPurchaseCommand);

        private void OnPurchaseCommand()
        {
            var receipt = StoreService.Order(Type.ToString(), _registrationName);
            Headers = new NameValueCollection { [PurchaseCompleteKey] = receipt.Paid ? "true" : "false" };
            if (Type == InAppStoreType.Trial && receipt.Paid)
            {
                Headers[TrialSuccessfulKey] = "true";
            }
            Status = LocalizedStrings.Get(receipt.Paid ? "IN_APP_STORE_PAID_message" : "IN_APP_STORE_UNPAID_message");
        }
    }
}
