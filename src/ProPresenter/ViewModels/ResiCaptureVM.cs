/*
 * Exposes Resi streaming settings and state to the UI. Most values are read straight from the Resi
 * service, or from the first Resi destination in the capture service's stream, and user selections
 * are written back into that destination and the stream encoder. Change notifications arrive
 * through linked property names from the service and stream, and through the capture service's
 * stream event, which re-raises a fixed set of properties. When the stream switches to Resi, the
 * first group and first profile are applied along with H.264 encoding. Quitting goes through
 * QuitResiStreaming, and the stream-status handler closes the upload windows and may raise
 * QuitImmediately once the transfer completes.
 */
using Pro.UI.Utility;
using ProPresenter.DO.Capture;
using ProPresenter.DO.Resi;
using ProPresenter.UI.Capture;
using System;
using Pro.Common.Components;
using Pro.Common.OAuth;
using Pro.DO.Audio;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.DialogService;
using Pro.UI.ViewModels;
using Pro.UI.Windows;
using ProPresenter.UI.Capture.Resi;
using ProPresenter.UI.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ProPresenter.ViewModels
{
    public class ResiCaptureVM : LinkedNotifyPropertyChangedBase, IResiCaptureVM
    {
        private readonly ICaptureService _captureService;
        private readonly IResiService _resiService;
        private readonly IResiAuthorizationInteractor _resiLogin;
        /// <summary>
        /// Both windows are built on first use of Value. The status window gets this view model as
        /// its data context so it can bind to properties such as UploadInfo.
        /// </summary>
        private readonly Lazy<ResiUploadStatusWindow> _resiUploadStatusWindow;
        private readonly Lazy<ResiAbortUploadWindow> _resiAbortUploadWindow;
        /// <summary>
        /// Set to true when a refresh is requested, and cleared when the service reports a new
        /// ResiDestinationGroups value.
        /// </summary>
        private bool _fetchingDestinationGroups;
        
        public event Action ShowResiPreferences;
        public event Action QuitImmediately;

        public ResiCaptureVM(ICaptureService captureService, IResiService resiService, IResiAuthorizationInteractor resiLogin)
        {
            _captureService = captureService;
            _resiService = resiService;
            _resiLogin = resiLogin;
            _resiUploadStatusWindow = new Lazy<ResiUploadStatusWindow>(() => new ResiUploadStatusWindow().WithDataContext(this));
            _resiAbortUploadWindow = new Lazy<ResiAbortUploadWindow>(() => new ResiAbortUploadWindow());
            
            // A change named "Stream" runs NotifyPropertyChanged, which re-raises the whole fixed
            // list rather than a single property.
            LinkAction("Stream", NotifyPropertyChanged);
            // Each pair maps the name of a service or stream property to the view-model property
            // that exposes it, so a change under the first name is re-raised under the second.
            LinkProperties("CustomerName", "ResiAccountName");
            LinkProperties("EncoderName", "ResiEncoderID");
            LinkProperties("AuthorizationState", "ResiLoggedIn");
            LinkProperties("PluginInstalled", "ResiPluginInstalled");
            // New groups end the fetch started by OnResiRefreshDestinationGroupCommand, so the
            // busy flag is cleared before the list itself is re-raised.
            LinkAction("ResiDestinationGroups", () =>
            {
                FetchingDestinationGroups = false;
                OnPropertyChanged("ResiDestinationGroups");
            });
            LinkProperties("ResiEncoderProfiles", "ResiEncoderProfiles");
            LinkProperties("UpdateStatus", "ResiUpdateStatus");
            LinkProperties("DownloadProgress", "ResiDownloadProgress");
            LinkProperties("EventName", "ResiEventName");
            LinkProperties("SocialDescription", "ResiSocialDescription");
            LinkProperties("PluginStarted", "ResiPluginStarted");
            LinkProperties("UploadInfo", "UploadInfo");
            // CanResiStartStream depends on four source values, so a change in any of them
            // re-raises it.
            LinkProperties(new[] { "DestinationType", "AuthorizationState", "PluginInstalled", "PluginStarted" }, "CanResiStartStream");
            LinkAction("ResiStreamStatus", OnResiStreamStatusChanged);
            _captureService.StreamPropertyChanged += NotifyPropertyChanged;
            _resiService.PropertyChanged += RaiseLinkedValues;
            _captureService.Stream.DestinationChanged += OnDestinationTypeChanged;

            // Subscribes the current stream's own property changes so that linked names raised by
            // the stream are forwarded as well.
            if (Stream != null)
            {
                Stream.PropertyChanged += RaiseLinkedValues;
            }
        }

        private Stream Stream => _captureService.Stream;
        
        /// <summary>
        /// This is null when there is no stream or the stream has no Resi destination. The
        /// selection properties then read Guid.Empty and ignore writes.
        /// </summary>
        private ResiDestination ResiDestination => Stream?.OfType<ResiDestination>().FirstOrDefault();
        
        private DestinationType Destination => Stream?.DestinationType ?? DestinationType.None;
        
        public string ResiEventName
        {
            get => _resiService.EventName;
            set { _resiService.EventName = value; }
        }

        public string ResiSocialDescription
        {
            get => _resiService.SocialDescription;
            set { _resiService.SocialDescription = value; }
        }

        public Guid SelectedResiDestinationGroup
        {
            get => ResiDestination?.Group ?? Guid.Empty;
            set { if (ResiDestination!= null) ResiDestination.Group = value; }
        }

        /// <summary>
        /// Returns a new array on every read, so the bound list gets a fresh snapshot each time the
        /// property is raised.
        /// </summary>
        public IEnumerable<IDestinationGroup> ResiDestinationGroups => _resiService.ResiDestinationGroups.ToArray();

        public bool FetchingDestinationGroups
        {
            get => _fetchingDestinationGroups;
            private set => this.SetValue("FetchingDestinationGroups", ref _fetchingDestinationGroups, value);
        }

        public Guid SelectedResiEncoderProfile
        {
            get => ResiDestination?.Profile ?? Guid.Empty;
            set { if (ResiDestination != null) ResiDestination.Profile = value; }
        }

        public IEnumerable<IEncoderProfile> ResiEncoderProfiles => _resiService.ResiEncoderProfiles.ToArray();

        public AudioMap<Bus, StreamAudioChannel> AudioOutputMap => Stream?.AudioOutputMap;
        
        /// <summary>
        /// All four conditions must hold. For example, an RTMP destination yields false even when
        /// the user is logged in and the plugin is installed and started.
        /// </summary>
        public bool CanResiStartStream => Destination == DestinationType.Resi && ResiLoggedIn && ResiPluginInstalled && ResiPluginStarted;

        public bool ResiLoggedIn => _resiService.AuthorizationState == CredentialState.Authorized;
        
        public string ResiAccountName => _resiService.CustomerName;
        
        public string ResiEncoderID => _resiService.EncoderName;

        public bool ResiPluginInstalled => _resiService.PluginInstalled;

        public bool ResiPluginStarted => _resiService.PluginStarted;

        public UpdateStatus ResiUpdateStatus => _resiService.UpdateStatus;

        public double ResiDownloadProgress => _resiService.DownloadProgress;

        public bool ResiStreaming => _resiService.IsResiBusy();

        public UploadInfo UploadInfo => _resiService.UploadInfo;

        /// <summary>
        /// Every command property builds a new RelayCommand on each read. The selection commands
        /// are enabled only for a non-null argument while a Resi destination exists.
        /// </summary>
        public ICommand<IEncoderProfile> ResiSelectEncoderProfileCommand => new RelayCommand<IEncoderProfile>(OnResiSelectEncoderProfileCommand, p => p != null && ResiDestination != null);

        public ICommand<IDestinationGroup> ResiSelectDestinationGroupCommand => new RelayCommand<IDestinationGroup>(OnResiSelectDestinationGroupCommand, g => g != null && ResiDestination != null);

        public ICommand ResiRefreshDestinationGroupCommand => new RelayCommand(OnResiRefreshDestinationGroupCommand);

        public ICommand ResiPreferencesCommand => new RelayCommand(OnShowResiPreferencesCommand);

        public ICommand ResiMoreInfoCommand => new RelayCommand(() => _resiService.ShowMoreInfo(), () => _resiService?.CanShowMoreInfo() ?? false);

        public ICommand ResiLoginCommand => new RelayCommand(() => _resiLogin.ExecuteLogin(), () => _resiLogin?.CanExecute ?? false);

        public ICommand ResiInstallPluginCommand => new RelayCommand(_resiService.Download, () => _resiService != null);
        
        public ICommand AbortUploadCommand => new RelayCommand(OnAbortUploadCommand);

        public ICommand ResiCancelDownloadCommand => new RelayCommand(_resiService.CancelDownload);
        
        /// <summary>
        /// ResiDestinationGroups, ResiEncoderProfiles and UploadInfo are not in this list; they are
        /// raised only through their links.
        /// </summary>
        private void NotifyPropertyChanged()
        {
            OnPropertyChanged("Destination");
            OnPropertyChanged("CanResiStartStream");
            OnPropertyChanged("ResiPluginInstalled");
            OnPropertyChanged("ResiPluginStarted");
            OnPropertyChanged("ResiUpdateStatus");
            OnPropertyChanged("ResiDownloadProgress");
            OnPropertyChanged("ResiLoggedIn");
            OnPropertyChanged("ResiAccountName");
            OnPropertyChanged("ResiEncoderID");
            OnPropertyChanged("SelectedResiEncoderProfile");
            OnPropertyChanged("SelectedResiDestinationGroup");
        }

        /// <summary>
        /// The argument is ignored and the stream's current type is read instead. Example: groups
        /// [A, B] and profiles [P1, P2] give Group = A.ID and Profile = P1.ID, set the codec to
        /// H.264, then apply P1's resolution, frame rate and bit rate. With no profiles, Profile
        /// stays Guid.Empty and no profile is applied.
        /// </summary>
        private void OnDestinationTypeChanged(DestinationType destinationType)
        {
            if (Stream.DestinationType == DestinationType.Resi)
            {
                ResiDestination.Group = ResiDestinationGroups.FirstOrDefault()?.ID ?? Guid.Empty;                
                ResiDestination.Profile = ResiEncoderProfiles.FirstOrDefault()?.ID ?? Guid.Empty;
                //Force update of encoder to be consistent with the profiles
                Stream.Encoder.Codec = Codec.H264;
                // Looks the profile up again by its ID, so this finds nothing only when the
                // profile list is empty.
                var selectedEncoderProfile = ResiEncoderProfiles.FirstOrDefault(p => p.ID == ResiDestination.Profile);
                if (selectedEncoderProfile != null) OnResiSelectEncoderProfileCommand(selectedEncoderProfile);
            }
        }

        private void OnResiSelectEncoderProfileCommand(IEncoderProfile profile)
        {
            if (profile == null)
                return;
            // Resolution and frame rate are set before the profile ID, and the bit rate is updated
            // last.
            Stream.Encoder.Resolution = profile.Resolution;
            Stream.Encoder.FrameRate = profile.FrameRate;
            ResiDestination.Profile = profile.ID;
            Stream.Encoder.UpdateVideoBitRate(profile.VideoBitRate);
        }

        private void OnResiSelectDestinationGroupCommand(IDestinationGroup group)
        {
            if (group == null)
                return;
            ResiDestination.Group = group.ID;
        }

        private void OnResiRefreshDestinationGroupCommand()
        {
            // The flag is cleared by the ResiDestinationGroups link once the service publishes the
            // result.
            FetchingDestinationGroups = true;
            _resiService.RefreshDestinationGroups();
        }
        
        private void OnShowResiPreferencesCommand()
        {
            ShowResiPreferences?.Invoke();
        }
        
        /// <summary>
        /// Only TransferComplete is acted on; other statuses do nothing. Reading Value creates a
        /// window on first use, even when it is only checked for visibility.
        /// </summary>
        private void OnResiStreamStatusChanged()
        {
            if (_resiService.ResiStreamStatus == ResiStreamStatus.TransferComplete)
            {
                if (_resiAbortUploadWindow.Value.IsVisible)
                    _resiAbortUploadWindow.Value.Close();
                
                if (_resiUploadStatusWindow.Value.IsVisible)
                    _resiUploadStatusWindow.Value.Close();

                if (_quitImmediately)
                    QuitImmediately?.Invoke();
            }
        }

        /// <summary>
        /// Set only by the QuitImmediately choice, and read when the transfer completes.
        /// </summary>
        private bool _quitImmediately;

        /// <summary>
        /// Returns true when the application may go on quitting. It returns false for Cancel, for a
        /// dismissed dialog (null), or for any other choice. The text and button pair depend on
        /// whether capture is live.
        /// </summary>
        public bool QuitResiStreaming()
        {
            var title = LocalizedStrings.Get("APP_QUIT_CONFIRMATION_title");
            var message = _captureService.IsLive
                ? LocalizedStrings.Get("APP_QUIT_RESI_STREAM_ACTIVE_ALERT_title")
                : LocalizedStrings.Get("APP_QUIT_RESI_FILES_PENDING_ALERT_title");
            var button1 = _captureService.IsLive
                ? ForceQuitButton.WaitForQuitResiStream
                : ForceQuitButton.WaitForQuitResiFile;
            var button2 = _captureService.IsLive
                ? ForceQuitButton.QuitAfterResiStream
                : ForceQuitButton.QuitAfterResiFile;

            ForceQuitButton? choice = MessageDialogService.ShowDialog(title, message, button1, button2);
            if (choice != null)
            {
                if (choice == ForceQuitButton.Cancel)
                    return false;
                // If the transfer has already completed, quitting proceeds at once. Otherwise
                // capture stops, the service prepares for shutdown, and the status window blocks
                // modally until OnResiStreamStatusChanged closes it.
                if ((choice == ForceQuitButton.QuitAfterResiStream) || (choice == ForceQuitButton.QuitAfterResiFile))
                {
                    if(_resiService.ResiStreamStatus == ResiStreamStatus.TransferComplete)
                        return true;

                    _captureService.StopScreenCapture();
                    _resiService.PrepareForShutdown();

                    _resiUploadStatusWindow.Value.ShowDialog();
                    return true;
                }
                // Capture stops without waiting. The QuitImmediately event is raised later, when
                // the status reaches TransferComplete.
                if (choice == ForceQuitButton.QuitImmediately)
                {
                    _quitImmediately = true;
                    _captureService.StopScreenCapture();
                    return true;
                }
            }
            return false;
        }
        
        private void OnAbortUploadCommand()
        {
            // The call blocks until the window closes. Result is null when it closes without a
            // choice.
            _resiAbortUploadWindow.Value.ShowDialog();
            var result = _resiAbortUploadWindow.Value.Result;
            if (result != null)
            {
                if (result == ForceQuitButton.Abort)
                {
                    _resiService.AbortFileUpload();
                }
                // Any non-null choice, not only Abort, closes the status window if the transfer
                // has already completed.
                if (_resiService.ResiStreamStatus == ResiStreamStatus.TransferComplete)
                {
                    _resiUploadStatusWindow.Value.Close();
                }
            }
        }
    }
}
