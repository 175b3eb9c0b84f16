/*
 * Puts the Resi plugin, the update client and Resi's web client behind one notifying object, whose
 * members mostly read from or call straight through to one of them. The constructor re-raises all
 * three sources' property changes under the same names and re-raises the plugin's events as its
 * own. It then starts the plugin and loads the destination groups and encoder profiles. A sign-in
 * change makes the plugin reread the account and reloads both lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Pro.Common.Components;
using Pro.Common.OAuth;
using Pro.Common.Utility;

namespace ProPresenter.DO.Resi
{
    public class ResiController : NotifyPropertyChangedBase, IResiController
    {
        /// <summary>Resi's own web site, whose pages (more info, manage, support) open in the browser.</summary>
        private const string ResiSite = "https://resi.io/";

        private readonly IResiPlugin _plugin;
        private readonly UpdateClient _updateClient;
        private readonly IWebClient _webClient;
        /// <summary>
        /// Empty, not null, until the first fetch replaces it; the encoder profiles below start the
        /// same way.
        /// </summary>
        private IEnumerable<IDestinationGroup> _destinationGroups = Array.Empty<IDestinationGroup>();
        private IEnumerable<IEncoderProfile> _encoderProfiles = Array.Empty<IEncoderProfile>();

        public ResiController(IResiPlugin plugin, UpdateClient updateClient, IWebClient webClient)
        {
            _plugin = plugin;
            _updateClient = updateClient;
            _webClient = webClient;
            _plugin.PropertyChanged += Plugin_PropertyChanged;
            _updateClient.PropertyChanged += Forward;
            _webClient.PropertyChanged += WebClient_PropertyChanged;
            // These lambdas re-raise the plugin's events as this object's own; with no subscriber
            // here, the ?. call does nothing.
            _plugin.ErrorIssued += e => ErrorIssued?.Invoke(e);
            _plugin.StartCaptureRequested += () => StartCaptureRequested?.Invoke();
            _plugin.StopCaptureRequested += () => StopCaptureRequested?.Invoke();
            // Starts the plugin only after every handler is attached, so changes and events it
            // raises while starting are forwarded too.
            _plugin.Start();
            RefreshDestinationGroups();
        }

        public event Action<ErrorCode> ErrorIssued;

        public event Action StartCaptureRequested;

        public event Action StopCaptureRequested;

        public CredentialState AuthorizationState => _webClient.AuthorizationState;

        public AccountStatus AccountStatus => _plugin.AccountStatus;

        public UpdateStatus UpdateStatus => _updateClient.UpdateStatus;

        /// <summary>
        /// The plugin's Stopped is shown as Idle, so a plugin running without a stream reads Idle;
        /// any other value, None included, passes through unchanged.
        /// </summary>
        public ResiStreamStatus CurrentStatus => _plugin.CurrentStatus == ResiStreamStatus.Stopped ? ResiStreamStatus.Idle : _plugin.CurrentStatus;

        public ResiStreamStatus RequestedStatus => _plugin.RequestedStatus;

        public UploadHealth UploadHealth => _plugin.UploadHealth;

        public ErrorCode ErrorCodes => _plugin.ErrorCodes;

        public UploadInfo UploadInfo => _plugin.UploadInfo;

        public double DownloadProgress => _updateClient.DownloadProgress;

        public string UserName => _webClient.UserName;

        public string EncoderName => _webClient.EncoderName;

        public string Schedule => _webClient.Schedule;

        public Version PluginVersion => _plugin.PluginVersion;

        public bool PluginInstalled => _plugin.PluginInstalled;

        public bool PluginStarted => _plugin.PluginStarted;

        public bool UpdateAvailable => _updateClient.UpdateAvailable;

        /// <summary>
        /// True only when no download or install is under way and the stream is Idle or None; a
        /// Downloading update or a Streaming plugin gives false.
        /// </summary>
        public bool CanCheckForUpdate => UpdateStatus != UpdateStatus.Downloading && UpdateStatus != UpdateStatus.Installing
            && (CurrentStatus == ResiStreamStatus.Idle || CurrentStatus == ResiStreamStatus.None);

        public IEnumerable<IDestinationGroup> DestinationGroups
        {
            get => _destinationGroups;
            private set => SetValue(nameof(DestinationGroups), ref _destinationGroups, value);
        }

        public IEnumerable<IEncoderProfile> EncoderProfiles
        {
            get => _encoderProfiles;
            private set => SetValue(nameof(EncoderProfiles), ref _encoderProfiles, value);
        }

        public Version CheckUpdate() => _updateClient.CheckUpdate();

        public void Download() => _updateClient.Download();

        public void CancelDownload() => _updateClient.CancelDownload();

        public void StopStream() => _plugin.StopStream();

        public void AbortUpload() => _plugin.AbortUpload();

        public void PrepareForShutdown() => _plugin.PrepareForShutdown();

        public void ResetErrorCodesShown() => _plugin.ResetErrorCodesShown();

        public void RefreshDestinationGroups()
        {
            DestinationGroups = _webClient.GetDestinationGroups();
            EncoderProfiles = _webClient.GetEncoderProfiles();
        }

        public bool CanShowMoreInfo() => InternetAccessCheck.IsInternetAvailable();

        public void ShowMoreInfo() => ProcessHelper.StartProcess(ResiSite + "propresenter");

        public void Manage() => ProcessHelper.StartProcess(ResiSite + "control");

        /// <summary>
        /// Signed-in users (Registered) get the support page; any other credential state gets the
        /// site's home page.
        /// </summary>
        public void NavigateSupportLink() => ProcessHelper.StartProcess(AuthorizationState == CredentialState.Registered ? ResiSite + "support" : ResiSite);

        private void Plugin_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Forward(sender, e);
            // PluginStatus has no counterpart here, so a change to it is turned into changes of
            // the four members below, telling their listeners to reread them.
            if (e.PropertyName == nameof(IResiPlugin.PluginStatus))
            {
                OnPropertyChanged(nameof(PluginInstalled));
                OnPropertyChanged(nameof(PluginStarted));
                OnPropertyChanged(nameof(PluginVersion));
                OnPropertyChanged(nameof(UpdateAvailable));
            }
        }

        private void WebClient_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Forward(sender, e);
            // Reloading after either a sign-in or a sign-out keeps the account status and both
            // lists matched to whoever is now signed in, or to no one.
            if (e.PropertyName == nameof(IWebClient.AuthorizationState))
            {
                _plugin.RefreshAccount();
                RefreshDestinationGroups();
            }
        }

        /// <summary>
        /// Re-raises the source's property name unchanged, which matches a member here where the
        /// names agree, such as UserName or UpdateStatus; names with no member here, such as
        /// PluginStatus, are raised too.
        /// </summary>
        private void Forward(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }
    }
}
