/*
 * Bridges a registration client and the registration dialogs for the UI. It mirrors the client's
 * license and seat state as bindable properties by linking client property names to its own. It
 * turns user actions such as register, unregister, seat toggle, purchase, renew and trial into
 * asynchronous client calls. Most of those calls report back through RegistrationActionComplete,
 * which records the status, closes the popup or shows an error or no-seats dialog, and refreshes
 * command availability. Setting CurrentHeaders can trigger automatic registration, and the
 * maintenance expiration date drives the renew label and the expiring or expired flags.
 */
#nullable enable
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.Utility;
using Pro.Registration;
using Pro.UI.Components;
using Pro.UI.DialogService;
using Pro.UI.Utility;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Registration;
using ProPresenter.DO.Web;
using ProPresenter.UI.Registration;
using InAppStoreType = ProPresenter.DO.Web.InAppStoreType;

namespace ProPresenter.ViewModels
{
    public class RegistrationVM : LinkedNotifyPropertyChangedBase, UI.ViewModels.IRegistrationVM
    {
        /// <summary>
        /// An unlock code has NumberOfBlocks blocks of BlockLength characters; RegisterCommand
        /// accepts only codes of length 8 * 5 + 8 - 1 = 47, which is 40 block characters plus room
        /// for seven separators.
        /// </summary>
        private const int NumberOfBlocks = 8;
        private const int BlockLength = 5;
        
        // Auto-registering 
        private const string RegistrationNameKey = "rvregname";
        /// <summary>
        /// Header names read from CurrentHeaders by InAppAutoRegister and OnShowPurchase.
        /// </summary>
        private const string UnlockCodeKey = "rvpro7unlockcode";
        private const string PurchaseCompleteKey = "purchasecomplete";
        private const string TrialSuccessfulKey = "trialsuccessful";

        private readonly IRegistrationClient _client;
        private readonly IRegistrationDialogService _dialogService;
        private readonly Func<bool> _internetAvailable;
        
        /// <summary>
        /// These two commands are created once and kept so NotifyButtonCanExecute can raise
        /// CanExecuteChanged on them; every other command getter builds a new instance on each
        /// access.
        /// </summary>
        private readonly RelayCommand _unregisterCommand;
        private readonly RelayCommand _renewCommand;
        
        
        private string _registrationName = string.Empty;
        private string _displayName = string.Empty;
        private string _unlockCode = string.Empty;
        private string _expiringLicenseLabel = string.Empty;
        private bool _licenseExpiring;
        private bool _isPastExpiration;
        private bool _isPurchaseComplete;
        /// <summary>
        /// Holds the default RegistrationResult until the first action; StartRegistrationAction
        /// sets it to Success before each register or unregister attempt.
        /// </summary>
        private RegistrationResult _status;
        private NameValueCollection? _currentHeaders;

        
        public event Action? ClosePopup;

        
        public event Action? OpenPopup;
        
        public event Action? Downgrade;

        public bool IsActionInProgress => _client.ActionInProgress;

        public string RegistrationName
        {
            get => _registrationName;
            set => SetValue(nameof(RegistrationName), ref _registrationName, value);
        }

        public string DisplayName 
        {
            get => _displayName;
            set => SetValue(nameof(DisplayName), ref _displayName, value);
        }

        public string FullUnlockCode
        {
            get => _unlockCode;
            set => SetValue(nameof(FullUnlockCode), ref _unlockCode, value);
        }

        public RegistrationResult RegistrationStatus
        {
            get => _status;
            private set => SetValue(nameof(RegistrationStatus), ref _status, value);
        }

        public NameValueCollection? CurrentHeaders
        {
            get => _currentHeaders;
            // The change callback passes the newly assigned headers to InAppAutoRegister, so
            // assigning headers can start a registration.
            set => SetValue(nameof(CurrentHeaders), ref _currentHeaders, value, (_, n) => InAppAutoRegister(n));
        }

        public string DisplayKey => _client.DisplayKey;

        public bool IsRegistered => _client.IsRegistered;

        public bool IsMaintenanceLicense => _client.IsMaintenanceLicense;

        /// <summary>
        /// A maintenance license shows its maintenance expiration date instead of the license
        /// expiration date, formatted as a long date.
        /// </summary>
        public string ExpirationDate =>(IsMaintenanceLicense ? _client.MaintenanceExpirationDate : _client.ExpirationDate).ToLongDateString();

        public bool IsPastExpiration
        {
            get => _isPastExpiration;
            private set => SetValue(nameof(IsPastExpiration), ref _isPastExpiration, value);
        }

        public bool HasSeatData => _client.HasSeatData;
        
        public int AvailableSeats =>_client.AvailableSeats;
        
        public int TotalSeats => _client.TotalSeats;

        public string MediaStoreLink => WebSource.MediaStore;

        public string MelvoVioLink => WebSource.MelvoVio;

        public string InfoCenterLink => WebSource.InfoCenter;

        public string TutorialsLink => WebSource.Tutorials;
        
        public SeatState SelectedSeatState => _client.IsActiveSeat ? SeatState.Active: SeatState.Passive;

        public bool IsActiveSeat => _client.IsActiveSeat;

        public string ExpiringLicenseLabel
        {
            get => _expiringLicenseLabel;
            private set => SetValue(nameof(ExpiringLicenseLabel), ref _expiringLicenseLabel, value);
        }

        public bool LicenseExpiring
        {
            get => _licenseExpiring;
            private set => SetValue(nameof(LicenseExpiring), ref _licenseExpiring, value);
        }

        public bool IsPurchaseComplete
        {
            get => _isPurchaseComplete;
            private set => SetValue(nameof(IsPurchaseComplete), ref _isPurchaseComplete, value);
        }

        public ICommand LoadSeatDataCommand => new RelayCommand(EnsureSeatDataLoaded, () => !IsActionInProgress);

        /// <summary>
        /// Enabled only when idle, not yet registered, both fields have non-blank text and the code
        /// is exactly 47 characters; a 46 or 48 character code leaves the button disabled.
        /// </summary>
        public ICommand RegisterCommand => new RelayCommand(OnRegisterCommand,
            () => !IsActionInProgress && !IsRegistered && !RegistrationName.IsNullEmptyOrWhiteSpace() && !FullUnlockCode.IsNullEmptyOrWhiteSpace() && FullUnlockCode.Length == NumberOfBlocks * BlockLength + NumberOfBlocks - 1
        );

        public ICommand UnregisterCommand => _unregisterCommand;
        
        public ICommand PurchaseCommand => new RelayCommand(OnPurchaseCommand);

        public ICommand StartTrialCommand => new RelayCommand(OnStartTrialCommand);
        
        public ICommand RenewCommand => _renewCommand;

        public ICommand OpenRegistrationInputPopupCommand => new RelayCommand(() => OpenPopup?.Invoke());

        public ICommand CloseRegistrationInputPopupCommand => new RelayCommand(() => ClosePopup?.Invoke());

        /// <summary>
        /// The parameter is the seat state the user picked; OnToggleActiveSeat ignores it when it
        /// already matches the current state.
        /// </summary>
        public ICommand<SeatState> ToggleSeatTypeCommand => 
            new RelayCommand<SeatState>(OnToggleActiveSeat, s => !IsActionInProgress && IsRegistered);

        public ICommand ShowRegistrationCommand => new RelayCommand(() => OnShowRegistration(IsRegistered));
        
        public RegistrationVM(
            IRegistrationClient client,
            IRegistrationDialogService? dialogService = null,
            Func<bool>? internetAvailable = null)
        {
            _client = client;
            // The default dialog service receives this view model and OnDowngrade, so a downgrade
            // chosen in a dialog surfaces as the Downgrade event.
            _dialogService = dialogService ?? new RegistrationDialogService(this, OnDowngrade);
            _internetAvailable = internetAvailable ?? (() => InternetAccessCheck.IsInternetAvailable());

            // Unregistering additionally requires internet access, checked each time CanExecute is
            // queried.
            _unregisterCommand = new RelayCommand(OnUnregisterCommand,
                () => !IsActionInProgress && IsRegistered && _internetAvailable());
            _renewCommand = new RelayCommand(OnRenewCommand, 
                () => !IsActionInProgress && IsRegistered);

            _client.RegistrationChanged += RefreshRegistration;

            // Maps client property names to the view model properties that mirror them, so a
            // change reported by the client can be re-raised under this class's names.
            LinkProperties(nameof(IRegistrationClient.ActionInProgress), nameof(IsActionInProgress));
            LinkProperties(nameof(IRegistrationClient.IsMaintenanceLicense), nameof(IsMaintenanceLicense));
            
            LinkProperties(nameof(IRegistrationClient.HasSeatData), nameof(HasSeatData));
            LinkProperties(nameof(IRegistrationClient.AvailableSeats), nameof(AvailableSeats));
            LinkProperties(nameof(IRegistrationClient.TotalSeats), nameof(TotalSeats));
            LinkAction(nameof(IRegistrationClient.IsActiveSeat), () =>
            {
                OnPropertyChanged(nameof(SelectedSeatState));
                OnPropertyChanged(nameof(IsActiveSeat));
            });
            // Any change to the license type or to either expiration date re-raises ExpirationDate
            // and recomputes the renew label and the expiring and expired flags.
            LinkAction(new []{nameof(IRegistrationClient.IsMaintenanceLicense), nameof(IRegistrationClient.ExpirationDate), nameof(IRegistrationClient.MaintenanceExpirationDate)}, () =>
            {
                OnPropertyChanged(nameof(ExpirationDate));
                UpdateExpiringLicenseLabel();
            });

            _client.PropertyChanged += RaiseLinkedValues;
            
            // Initial state.
            LoadRegistrationInfo(_client.IsRegistered);
            UpdateExpiringLicenseLabel();
        }

        /// <summary>
        /// Runs on the client's RegistrationChanged event; besides reloading the name fields it
        /// re-raises properties that are computed from the client and not linked above.
        /// </summary>
        private void RefreshRegistration(RegistrationChangedEventArgs e)
        {
            LoadRegistrationInfo(e.IsRegistered);
            OnPropertyChanged(nameof(DisplayKey));
            OnPropertyChanged(nameof(IsRegistered));
            OnPropertyChanged(nameof(MediaStoreLink));
        }

        /// <summary>
        /// Always clears the typed unlock code; the registration name is kept only while
        /// registered, so unregistering empties the input fields.
        /// </summary>
        private void LoadRegistrationInfo(bool isRegistered)
        {
            DisplayName = _client.DisplayName;
            FullUnlockCode = string.Empty;
            RegistrationName = isRegistered ? _client.RegistrationName : string.Empty;
        }
        
        /// <summary>
        /// The callback gets a result and seat information. RegistrationActionComplete handles the
        /// result first, and when seat information is present a second activation call follows,
        /// whose result passes through RegistrationActionComplete again.
        /// </summary>
        private void OnRegisterCommand()
        {
            StartRegistrationAction();
            _client.TryRegister(RegistrationName.Trim(), FullUnlockCode, (r, s) =>
            {
                RegistrationActionComplete(r);

                // If the message has attached seat information then we have reached our seat limit and need to manually activate the seat.
                if (s != null)
                {
                    _client.TryActivate(RegistrationName.Trim(), FullUnlockCode, DisplayName, true, RegistrationActionComplete);
                }
            });
        }

        private void OnUnregisterCommand()
        {
            StartRegistrationAction();
            _client.TryUnregister(RegistrationActionComplete);
        }

        /// <summary>
        /// Requests a refresh only when registered and no seat data has been loaded yet; otherwise
        /// nothing happens and no status changes.
        /// </summary>
        private void EnsureSeatDataLoaded()
        {
            if (_client.IsRegistered && !HasSeatData)
            {
                _client.TryRefresh(RegistrationActionComplete);
            }
        }

        private void OnPurchaseCommand()
        {
            OnShowPurchase(InAppStoreType.Activate);
        }

        private void OnRenewCommand()
        {
            OnShowPurchase(InAppStoreType.Renew);
        }

        private void OnStartTrialCommand()
        {
            OnShowPurchase(InAppStoreType.Trial);
        }

        /// <summary>
        /// Clears any earlier failure from RegistrationStatus, since Success never opens an error
        /// dialog.
        /// </summary>
        private void StartRegistrationAction()
        {
            RegistrationStatus = RegistrationResult.Success;
        }

        /// <summary>
        /// Branch order matters. Success while registered closes the popup. SeatAccessFailure
        /// offers seat options. Any other non-Success, non-Uninitialized result shows an error.
        /// Success while unregistered, as after an unregister, shows nothing. Command availability
        /// is refreshed in every case.
        /// </summary>
        private void RegistrationActionComplete(RegistrationResult result)
        {
            RegistrationStatus = result;

            if (IsRegistered && RegistrationStatus == RegistrationResult.Success)
            {
                ClosePopup?.Invoke();
                UpdateExpiringLicenseLabel();
            }
            else if (RegistrationStatus == RegistrationResult.SeatAccessFailure)
            {
                OnRegistrationFailNoSeatsAvailable();
            }
            else if (RegistrationStatus != RegistrationResult.Success && RegistrationStatus != RegistrationResult.Uninitialized)
            {
                _dialogService.ShowRegisterError(RegistrationStatus);
            }

            NotifyButtonCanExecute();
        }

        public void OnShowRegistration(bool showRegistrationInput)
        {
            _dialogService.ShowRegistrationWindow(showRegistrationInput, _client.IsRegistered);
        }
        
        public void CloseRegistration()
        {
            _dialogService.CloseRegistrationWindow();
        }

        /// <summary>
        /// For trials, the shown and complete analytics events bracket the purchase window.
        /// Completion is reported as successful only if CurrentHeaders contains the trial-success
        /// key once ShowPurchaseWindow returns. Each store type then refreshes the license so a
        /// purchase made in the window is picked up.
        /// </summary>
        public void OnShowPurchase(InAppStoreType inAppStoreType)
        {
            if (inAppStoreType == InAppStoreType.Trial)
            {
                InAppTrialShownEvent.Publish();
            }
            
            _dialogService.ShowPurchaseWindow(inAppStoreType);
            
            if (inAppStoreType == InAppStoreType.Trial)
            {
                InAppTrialCompleteEvent.Publish(
                    CurrentHeaders?.AllKeys.Contains(TrialSuccessfulKey) == true
                );
            }

            _client.TryRefresh(r => { RegistrationActionComplete(r); NotifyButtonCanExecute(); });
        }

        /// <summary>
        /// IsPurchaseComplete is true only when the purchase header's value is exactly "true"; null
        /// headers or a missing key set it false. Auto-registration needs both the name and unlock
        /// code keys, and fills the fields before invoking a fresh RegisterCommand.
        /// </summary>
        private void InAppAutoRegister(NameValueCollection? headers)
        {
            IsPurchaseComplete = headers?.Get(PurchaseCompleteKey) == "true";
            
            if (headers != null && headers.AllKeys.ContainsAll(new[] { RegistrationNameKey, UnlockCodeKey }))
            {
                RegistrationName = headers.Get(RegistrationNameKey)!;
                FullUnlockCode = headers.Get(UnlockCodeKey)!;
                RegisterCommand.Invoke();
                OnPropertyChanged(nameof(IsRegistered));
            }
        }

        /// <summary>
        /// Choosing the current state does nothing. Only switching from active to passive asks for
        /// confirmation, and a dismissed dialog or any button other than Ok cancels.
        /// SelectedSeatState is raised even on cancel, so a bound control returns to the real
        /// state.
        /// </summary>
        private void OnToggleActiveSeat(SeatState seatState)
        {
            if (seatState == SelectedSeatState)
            {
                return;
            }
            
            var proceed = true;
            
            // If the seat is being changed to passive then display a confirmation dialog about the action.
            if (seatState == SeatState.Passive && _client.IsActiveSeat)
            {
                var result = _dialogService.ShowSwitchActiveSeat();
                proceed = result.HasValue && result == DefaultButtons.Ok;
            }
            
            if (proceed)
            {
                // Requests the opposite of the client's current seat type rather than the passed
                // state; the two match here because the equal case returned early.
                _client.TryChangeSeatType(!_client.IsActiveSeat, ToggleActiveSeatComplete);
            }
            
            OnPropertyChanged(nameof(SelectedSeatState));
        }
        
        /// <summary>
        /// Failures are reported only while registered. A seat-access failure prompts only when the
        /// client is still not active, meaning an attempt to become active was refused; other
        /// failures show the generic error.
        /// </summary>
        private void ToggleActiveSeatComplete(RegistrationResult result)
        {
            if (IsRegistered && result != RegistrationResult.Success)
            {
                if (result == RegistrationResult.SeatAccessFailure)
                {
                    if (!_client.IsActiveSeat)
                    {
                        OnChangeSeatFailNoSeatsAvailable();
                    }
                }
                else
                {
                    _dialogService.ShowRegisterError(result);
                }
            }

            NotifyButtonCanExecute();
        }
        
        /// <summary>
        /// Runs after registration reports no free seats. A dismissed dialog counts as Cancel and
        /// does nothing. Yes activates and, only on success, opens the additional-seats store. No
        /// activates without that follow-up. Both activate with the false flag.
        /// </summary>
        private void OnRegistrationFailNoSeatsAvailable()
        {
            void Activate(Action<RegistrationResult> callback)
            {
                _client.TryActivate(RegistrationName.Trim(), FullUnlockCode, DisplayName, false, callback);
            }

            var selection = _dialogService.ShowNoSeatsAvailable() ?? RegisterButtons.Cancel;
            switch (selection)
            {
                // Option to purchase licenses.
                case RegisterButtons.Yes:
                    Activate(r => { RegistrationActionComplete(r); if (r == RegistrationResult.Success) OnShowPurchase(InAppStoreType.AdditionalSeats); });
                    break;
                // Option to register the client as a passive seat.
                case RegisterButtons.No:
                    Activate(RegistrationActionComplete);
                    break;
            }    
        }

        /// <summary>
        /// Only an explicit Yes opens the additional-seats store; a dismissed dialog or any other
        /// button leaves the seat as it is.
        /// </summary>
        private void OnChangeSeatFailNoSeatsAvailable()
        {
            var selection = _dialogService.ShowChangeNoSeatsAvailable();
            
            if (selection.HasValue && selection == RegisterButtons.Yes)
            {
                OnShowPurchase(InAppStoreType.AdditionalSeats);
            }
        }

        /// <summary>
        /// Whole days from today to the maintenance expiration pick the state. For example, 12 days
        /// left gives the remaining-days label and LicenseExpiring true, 0 gives the renew title, a
        /// negative count sets IsPastExpiration, and over 30 clears both flags. TimeSpan.Days
        /// truncates toward zero, so an expiry time less than a full day before today still counts
        /// as 0.
        /// </summary>
        private void UpdateExpiringLicenseLabel()
        {
            if (IsRegistered)
            {
                var remaining = _client.MaintenanceExpirationDate - DateTime.Today;
                
                if (remaining.Days > 0 && remaining.Days <= 30)
                {
                    ExpiringLicenseLabel = _dialogService.GetRenewRemainingDaysButtonLabel(remaining.Days);
                    LicenseExpiring = true;
                }
                else if (remaining.Days == 0)
                {
                    ExpiringLicenseLabel = _dialogService.GetRenewWindowTitle();
                    LicenseExpiring = true;
                }
                else if (remaining.Days < 0)
                {
                    ExpiringLicenseLabel = _dialogService.GetRenewWindowTitle();
                    IsPastExpiration = true;
                }
                else 
                {
                    IsPastExpiration = false;
                    LicenseExpiring = false;
                }
            }
            else
            {
                IsPastExpiration = false;
                LicenseExpiring = false;
            }
        }
        
        public void CheckRegistrationExpiration()
        {
            if (IsRegistered)
            {
                // Wraps the client's own expiration check. The callback opens the renew store when
                // online and falls back to an expiring-soon dialog with the maintenance date when
                // offline.
                _client.CheckRegistrationExpiration(() =>
                {
                    if (_internetAvailable?.Invoke() == true)
                    {
                        OnShowPurchase(InAppStoreType.Renew);
                    }
                    else
                    {
                        _dialogService.ShowExpiringSoon(_client.MaintenanceExpirationDate);
                    }
                });
            }

            // An expired registration goes through the normal completion path as LicenseExpired,
            // which shows the register error dialog. Otherwise a refresh runs only if one is
            // needed, the client is registered and no other action is running.
            if (_client.RegistrationExpired)
            {
                RegistrationActionComplete(RegistrationResult.LicenseExpired);
            }
            else if (_client.NeedsRefresh && IsRegistered && !_client.ActionInProgress)
            {
                _client.TryRefresh(r =>
                {
                    RegistrationActionComplete(r);
                    
                    // After refreshing the license refresh any available purchased Bibles. 
                    if (r == RegistrationResult.Success)
                    {
                        // The purchased-Bibles refresh runs only after a successful license
                        // refresh, and its result is ignored.
                        _client.TryRefreshPurchasedBibles(_ => { /* Do Nothing */ });
                    }
                });
            }
        }

        /// <summary>
        /// A dismissed dialog counts as Close and does nothing. Update opens the upgrade store, and
        /// Downgrade is delegated to the dialog service.
        /// </summary>
        public void ShowUnsupportedBuildDialog(string latestAvailableVersion)
        {
            var button = _dialogService.ShowUnsupportedBuild(latestAvailableVersion) ?? UnsupportedLicenseButtons.Close;

            switch (button)
            {
                case UnsupportedLicenseButtons.Update:
                    OnShowPurchase(InAppStoreType.Upgrade);
                    break;
                case UnsupportedLicenseButtons.Downgrade:
                    _dialogService.Downgrade();
                    break;
            }
        }

        /// <summary>
        /// Only the two stored commands are notified; the other commands are rebuilt on each
        /// access, so their CanExecute is read from the fresh instance.
        /// </summary>
        private void NotifyButtonCanExecute()
        {
            _unregisterCommand.NotifyCanExecuteChanged();
            _renewCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Passed to the default dialog service in the constructor so a dialog-initiated downgrade
        /// raises this class's Downgrade event.
        /// </summary>
        private void OnDowngrade() => Downgrade?.Invoke();
    }
}
