/*
 * Presents the state of the injected IResiController and its authorization interactor to the
 * preferences view, and turns view commands into calls on them. Most properties read the
 * controller live. A null PluginVersion is treated as "plugin not installed", which blanks the
 * account fields. The constructor maps each controller property name to the view properties
 * derived from it and routes both sources' PropertyChanged events through RaiseLinkedValues.
 * Update checks go through a ResiUpdateVM built here, and logout waits for confirmation from a
 * prompt.
 */
using System.Windows.Input;
using Pro.Common.Components;
using Pro.Localization;
using Pro.UI.Components;
using ProPresenter.DO.Resi;

namespace ProPresenter.ViewModels.Preferences
{
    public class ResiVM : LinkedNotifyPropertyChangedBase, UI.ViewModels.Preferences.IResiVM
    {
        #region Fields

        private readonly IResiController _controller;
        private readonly IResiAuthorizationInteractor _authorizationInteractor;
        private readonly Resi.IResiPrompt _prompt;
        private readonly UI.ViewModels.Preferences.IResiUpdateVM _resiUpdateVM;

        /// <summary>
        /// These three commands are kept in fields so the constructor's link actions can call
        /// NotifyCanExecuteChanged on the same instances the view is bound to; the other commands
        /// are rebuilt on every read.
        /// </summary>
        private readonly RelayCommand _checkUpdateCommand;
        private readonly RelayCommand _loginCommand;
        private readonly RelayCommand _logoutCommand;

        #endregion // Fields

        #region Properties

        public Pro.Common.OAuth.CredentialState AuthorizationState => _controller.AuthorizationState;
        public string UserName
        {
            get
            {
                if (_controller.PluginVersion == null)
                    return string.Empty;  // return empty, if plugin is not installed

                // With the plugin present but no user name reported, a localized not-available
                // text is shown instead of a blank.
                return _controller.UserName ?? LocalizedStrings.Get("RESI_PREFERENCES_SETTINGS_INFO_NOT_AVAILABLE");
            }
        }
        public string AccountStatus =>
            (_controller.PluginVersion == null)
                ? string.Empty  // return empty, if plugin is not installed
                : LocalizedStrings.Get<DO.Resi.AccountStatus>(_controller.AccountStatus);
        public string EncoderName =>
            (_controller.PluginVersion == null)
                ? string.Empty  // return empty, if plugin is not installed
                : _controller.EncoderName ?? LocalizedStrings.Get("RESI_PREFERENCES_SETTINGS_INFO_NOT_AVAILABLE");
        public string PluginVersion =>
            // return empty, to force output in control template, if Downloading
            (UpdateStatus == UpdateStatus.Downloading)
                ? string.Empty
                : (_controller.PluginVersion?.ToString()
                   ?? LocalizedStrings.Get("RESI_PREFERENCES_SETTINGS_PLUGIN_NOT_FOUND"));
        public string Schedule => LocalizedStrings.Get("RESI_PREFERENCES_SETTINGS_SCHEDULE_label", _controller.Schedule);

        /// <summary>
        /// ShowDownload and ShowCheckUpdate are never both true. Both need UpdateStatus Available;
        /// beyond that, ShowDownload needs an update or a missing plugin, and ShowCheckUpdate needs
        /// an installed plugin with no update. For example, an installed plugin with no update and
        /// status Available shows only the check button, and any other status hides both.
        /// </summary>
        public bool ShowDownload =>
            (_controller.UpdateAvailable || _controller.PluginVersion == null)
            && UpdateStatus == UpdateStatus.Available;
        public bool ShowCheckUpdate =>
            _controller.PluginVersion != null
            && !_controller.UpdateAvailable
            && UpdateStatus == UpdateStatus.Available;

        public UpdateStatus UpdateStatus => _controller.UpdateStatus;
        public double DownloadProgress => _controller.DownloadProgress;
        /// <summary>
        /// The label reads PluginInstalled, and it is re-raised when the controller reports a
        /// PluginVersion change.
        /// </summary>
        public string DownloadButtonLabel =>
            LocalizedStrings.Get(_controller.PluginInstalled
                ? "RESI_PREFERENCES_SETTINGS_INSTALL_UPDATE_BUTTON_title"
                : "RESI_PREFERENCES_SETTINGS_INSTALL_PLUGIN_BUTTON_title");

        /// <summary>
        /// Registered accounts get the support page form of the link; any other credential state
        /// gets the bare site form.
        /// </summary>
        public string SupportLinkMask => AuthorizationState != Pro.Common.OAuth.CredentialState.Registered
            ? "resi.io"
            : "resi.io/support";

        /// <summary>
        /// A null controller makes can-execute false rather than throwing, because a null result
        /// does not equal true.
        /// </summary>
        public ICommand MoreInfoCommand => new RelayCommand(OnMoreInfoCommand, () => _controller?.CanShowMoreInfo() == true);
        public ICommand LoginCommand => _loginCommand;
        public ICommand LogoutCommand => _logoutCommand;
        public ICommand ManageCommand => new RelayCommand(OnManageCommand, () => _controller != null);
        public ICommand DownloadCommand => new RelayCommand(OnDownloadCommand, () => _controller != null);
        public ICommand CancelDownloadCommand => new RelayCommand(OnCancelDownloadCommand);
        public ICommand SupportLinkCommand => new RelayCommand(OnSupportLinkCommand);
        public ICommand CheckUpdateCommand => _checkUpdateCommand;

        #endregion // Properties

        #region Constructor

        public ResiVM(IResiController controller, IResiAuthorizationInteractor resiLogin, UI.ViewModels.IAppUpdaterVM appUpdaterVM, Resi.IResiPrompt prompt = null)
        {
            _controller = controller;
            _authorizationInteractor = resiLogin;
            // A null prompt falls back to a new ResiPrompt, so callers may supply their own
            // confirmation prompt.
            _prompt = prompt ?? new Resi.ResiPrompt();
            _resiUpdateVM = new Resi.ResiUpdateVM(_controller, appUpdaterVM);

            // Check-update runs with manualCheckForUpdates set. Its enabled state is re-evaluated
            // only when the controller reports a CurrentStatus change, through the link action
            // below.
            _checkUpdateCommand = new RelayCommand(() => _resiUpdateVM.CheckForUpdate(manualCheckForUpdates: true)
                                                  , () => _controller.CanCheckForUpdate);
            _loginCommand = new RelayCommand(OnLoginCommand, () => _authorizationInteractor.CanExecute);
            _logoutCommand = new RelayCommand(OnLogoutCommand, () => _authorizationInteractor.CanExecute);

            // One controller change can fan out to several view properties that read it;
            // SupportLinkMask depends on AuthorizationState, so both are raised together.
            LinkProperties(nameof(IResiController.AuthorizationState), nameof(AuthorizationState), nameof(SupportLinkMask));

            LinkProperties(nameof(IResiController.UserName),        nameof(UserName));
            LinkProperties(nameof(IResiController.AccountStatus),   nameof(AccountStatus));
            LinkProperties(nameof(IResiController.EncoderName),     nameof(EncoderName));
            LinkProperties(nameof(IResiController.PluginVersion),   nameof(PluginVersion), nameof(DownloadButtonLabel));
            LinkProperties(nameof(IResiController.Schedule),        nameof(Schedule));
            LinkProperties(nameof(IResiController.UpdateAvailable), nameof(ShowDownload), nameof(ShowCheckUpdate));
            // UpdateStatus feeds four names because ShowDownload, ShowCheckUpdate and
            // PluginVersion all branch on it, and PluginVersion goes blank while Downloading.
            LinkProperties(nameof(IResiController.UpdateStatus),    nameof(UpdateStatus), nameof(ShowDownload), nameof(ShowCheckUpdate), nameof(PluginVersion));
            LinkProperties(nameof(IResiController.DownloadProgress), nameof(DownloadProgress));

            LinkAction(nameof(IResiController.CurrentStatus), () => { _checkUpdateCommand.NotifyCanExecuteChanged(); });
            // Login and logout share one predicate, so both are refreshed when the interactor's
            // CanExecute changes.
            LinkAction(nameof(IResiAuthorizationInteractor.CanExecute), () => { _loginCommand.NotifyCanExecuteChanged(); _logoutCommand.NotifyCanExecuteChanged(); });

            _controller.PropertyChanged += RaiseLinkedValues;
            _authorizationInteractor.PropertyChanged += RaiseLinkedValues;
        }

        #endregion // Constructor

        #region Event Handlers

        private void OnMoreInfoCommand()
        {
            _controller.ShowMoreInfo();
        }

        private void OnLoginCommand()
        {
            _authorizationInteractor.ExecuteLogin();
        }

        private void OnLogoutCommand()
        {
            // Logout proceeds only when the prompt confirms; a refusal leaves the session as it
            // was.
            if (_prompt.ConfirmLogout())
                _authorizationInteractor.ExecuteLogout();
        }

        private void OnManageCommand()
        {
            _controller.Manage();
        }

        private void OnDownloadCommand()
        {
            _controller.Download();
        }

        private void OnCancelDownloadCommand()
        {
            _controller.CancelDownload();
        }

        private void OnSupportLinkCommand()
        {
            _controller.NavigateSupportLink();
        }

        #endregion // Event Handlers
    }
}
