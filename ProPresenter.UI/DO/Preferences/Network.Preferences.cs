/*
 * Keeps the Network tab's machine name, plus an on/off switch for master control and each remote
 * kind and a password for three of them. Each value is set through SetValue under its property's
 * name.
 */
namespace ProPresenter.DO.Preferences
{
    /// <summary>The Network tab: this machine's name and its remote apps.</summary>
    public partial class Network
    {
        /// <summary>
        /// Defaults to this machine's name; a name saved in the file replaces it on load.
        /// </summary>
        private string _networkName = System.Environment.MachineName;
        /// <summary>
        /// Master control and every remote start off.
        /// </summary>
        private bool _enableMasterControl;
        private bool _enableProRemote;
        private bool _enableProRemoteController;
        private bool _enableProRemoteObserver;
        private bool _enableRemoteStageDisplay;
        /// <summary>
        /// The passwords start empty, not null, and UpdateSettingsFile writes them into
        /// Network.json along with the other settings.
        /// </summary>
        private string _proRemoteControllerPassword = string.Empty;
        private string _proRemoteObserverPassword = string.Empty;
        private string _remoteStageDisplayPassword = string.Empty;

        public string NetworkName { get => _networkName; set => SetValue(ref _networkName, value, nameof(NetworkName)); }
        public bool EnableMasterControl { get => _enableMasterControl; set => SetValue(ref _enableMasterControl, value, nameof(EnableMasterControl)); }
        /// <summary>
        /// EnableProRemote and the controller and observer switches are separate values; nothing
        /// here ties one to another.
        /// </summary>
        public bool EnableProRemote { get => _enableProRemote; set => SetValue(ref _enableProRemote, value, nameof(EnableProRemote)); }
        public bool EnableProRemoteController { get => _enableProRemoteController; set => SetValue(ref _enableProRemoteController, value, nameof(EnableProRemoteController)); }
        public bool EnableProRemoteObserver { get => _enableProRemoteObserver; set => SetValue(ref _enableProRemoteObserver, value, nameof(EnableProRemoteObserver)); }
        public bool EnableRemoteStageDisplay { get => _enableRemoteStageDisplay; set => SetValue(ref _enableRemoteStageDisplay, value, nameof(EnableRemoteStageDisplay)); }
        public string ProRemoteControllerPassword { get => _proRemoteControllerPassword; set => SetValue(ref _proRemoteControllerPassword, value, nameof(ProRemoteControllerPassword)); }
        public string ProRemoteObserverPassword { get => _proRemoteObserverPassword; set => SetValue(ref _proRemoteObserverPassword, value, nameof(ProRemoteObserverPassword)); }
        public string RemoteStageDisplayPassword { get => _remoteStageDisplayPassword; set => SetValue(ref _remoteStageDisplayPassword, value, nameof(RemoteStageDisplayPassword)); }
    }
}
