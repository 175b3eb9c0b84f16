/*
 * Tracks the native core's Resi plugin: whether its folder holds a version file, whether the core
 * has it loaded, and what its stream is doing. Start loads it through the core and Stop unloads
 * it, while Install and Remove stop it first and then change the folder on disk. Status and error
 * callbacks from the core feed CurrentStatus, UploadInfo and ErrorCodes. Remote capture requests
 * from the service become StartCaptureRequested or StopCaptureRequested, but only while the plugin
 * runs. PrepareForShutdown sets a flag so the plugin is unloaded once the stream is stopped.
 */
using System;
using System.IO;
using Pro.Common.Components;
using ProPresenterCore.ProCore.Interop;
using Stubs.Services;

namespace ProPresenter.DO.Resi
{
    /// <summary>The Resi plugin as the native core loads it from &lt;CommonPaths.ResiPlugin&gt;.</summary>
    public class ResiPlugin : NotifyPropertyChangedBase, IResiPlugin
    {
        private readonly ProCoreInstance _proCore;
        private readonly IErrorPrompt _errorPrompt;
        private PluginStatus _pluginStatus;
        /// <summary>
        /// None means the plugin is not loaded; Start sets Stopped and Stop returns it to None.
        /// </summary>
        private ResiStreamStatus _currentStatus = ResiStreamStatus.None;
        private ResiStreamStatus _requestedStatus = ResiStreamStatus.Idle;
        private AccountStatus _accountStatus;
        private ErrorCode _errorCodes;
        /// <summary>
        /// Errors already passed to the prompt and to ErrorIssued; each code is raised once until
        /// ResetErrorCodesShown clears this.
        /// </summary>
        private ErrorCode _errorCodesShown;
        private UploadInfo _uploadInfo = new UploadInfo();
        /// <summary>
        /// Set by PrepareForShutdown; the next Stopped status from the core then unloads the
        /// plugin.
        /// </summary>
        private bool _stopAfterUpload;

        public ResiPlugin(ProCoreInstance proCore, IErrorPrompt errorPrompt)
        {
            _proCore = proCore;
            _errorPrompt = errorPrompt;
            // At construction only the presence of the version file decides Installed; the plugin
            // is not loaded until Start.
            _pluginStatus = File.Exists(VersionFile) ? PluginStatus.Installed : PluginStatus.NotInstalled;
            _proCore.ResiStatusChanged += OnResiStatusChanged;
            _proCore.ResiErrorReported += code => OnError((ErrorCode)code);
            ResiService.RemoteCaptureRequested += OnRemoteCaptureRequested;
        }

        public event Action<ErrorCode> ErrorIssued;

        public event Action StartCaptureRequested;

        public event Action StopCaptureRequested;

        private static string VersionFile => Path.Combine(CommonPaths.ResiPlugin, "version.txt");

        public PluginStatus PluginStatus
        {
            get => _pluginStatus;
            // Changing the status also notifies PluginInstalled, PluginStarted and PluginVersion,
            // which are all computed from it.
            private set => SetValue(nameof(PluginStatus), ref _pluginStatus, value, null, true, nameof(PluginInstalled), nameof(PluginStarted), nameof(PluginVersion));
        }

        public bool PluginInstalled => PluginStatus == PluginStatus.Installed || PluginStatus == PluginStatus.Running;

        public bool PluginStarted => PluginStatus == PluginStatus.Running;

        /// <summary>
        /// A running plugin reports its version through the core; an installed but unloaded one is
        /// read from version.txt, and text that does not parse as a version gives null.
        /// </summary>
        public Version PluginVersion => PluginStarted ? _proCore.ResiPluginVersion
            : PluginInstalled && Version.TryParse(File.ReadAllText(VersionFile).Trim(), out var version) ? version : null;

        public ResiStreamStatus CurrentStatus
        {
            get => _currentStatus;
            private set => SetValue(ref _currentStatus, value, nameof(CurrentStatus));
        }

        public ResiStreamStatus RequestedStatus
        {
            get => _requestedStatus;
            private set => SetValue(ref _requestedStatus, value, nameof(RequestedStatus));
        }

        public AccountStatus AccountStatus
        {
            get => _accountStatus;
            private set => SetValue(ref _accountStatus, value, nameof(AccountStatus));
        }

        public ErrorCode ErrorCodes
        {
            get => _errorCodes;
            private set => SetValue(ref _errorCodes, value, nameof(ErrorCodes));
        }

        /// <summary>
        /// Derived from ErrorCodes alone: Cutoff while the NONSTREAMING_BANDWIDTH flag is set, else
        /// Good. Nothing raises a change for it automatically, so OnError and ResetErrorCodesShown
        /// notify it by hand.
        /// </summary>
        public UploadHealth UploadHealth => ErrorCodes.HasFlag(ErrorCode.NONSTREAMING_BANDWIDTH) ? UploadHealth.Cutoff : UploadHealth.Good;

        public UploadInfo UploadInfo
        {
            get => _uploadInfo;
            private set => SetValue(ref _uploadInfo, value, nameof(UploadInfo));
        }

        public void Start()
        {
            // Loading is only attempted when the version file was found; a failed load leaves
            // every status as it was.
            if (PluginInstalled && _proCore.LoadResiPlugin(CommonPaths.ResiPlugin))
            {
                PluginStatus = PluginStatus.Running;
                CurrentStatus = ResiStreamStatus.Stopped;
                // The account status counts only while the plugin runs, so it is refreshed once
                // loading succeeds.
                RefreshAccount();
            }
        }

        public void Stop()
        {
            if (PluginStarted)
            {
                _proCore.UnloadResiPlugin();
                PluginStatus = PluginStatus.Installed;
                CurrentStatus = ResiStreamStatus.None;
            }
        }

        public void Remove()
        {
            // The plugin is unloaded before its folder is deleted.
            Stop();
            if (Directory.Exists(CommonPaths.ResiPlugin))
            {
                Directory.Delete(CommonPaths.ResiPlugin, true);
            }
            PluginStatus = PluginStatus.Removed;
        }

        public void Install(string installer)
        {
            // The running plugin is unloaded so the installer can replace its folder, and Start
            // loads the new one afterwards.
            Stop();
            ResiService.InstallPlugin(installer, CommonPaths.ResiPlugin);
            PluginStatus = PluginStatus.Installed;
            Start();
        }

        public void StopStream()
        {
            RequestedStatus = ResiStreamStatus.Idle;
            // Only a starting or streaming status is set to Stopped here; an upload or a stopping
            // stream keeps its status until the core reports the next one.
            if (CurrentStatus == ResiStreamStatus.Streaming || CurrentStatus == ResiStreamStatus.Starting)
            {
                CurrentStatus = ResiStreamStatus.Stopped;
            }
        }

        public void AbortUpload()
        {
            if (CurrentStatus == ResiStreamStatus.Uploading)
            {
                // Replays the core's end of an upload: TransferComplete moves the pending file to
                // the uploaded count, then Stopped also unloads the plugin if PrepareForShutdown
                // was called.
                OnResiStatusChanged(ProResiStatus.TransferComplete);
                OnResiStatusChanged(ProResiStatus.Stopped);
            }
        }

        public void PrepareForShutdown()
        {
            _stopAfterUpload = true;
            // When nothing is running, the plugin is unloaded at once; otherwise the Stopped
            // status that arrives later does it.
            if (CurrentStatus == ResiStreamStatus.Stopped || CurrentStatus == ResiStreamStatus.TransferComplete)
            {
                Stop();
            }
        }

        public void ResetErrorCodesShown()
        {
            _errorCodesShown = ErrorCode.None;
            ErrorCodes = ErrorCode.None;
            OnPropertyChanged(nameof(UploadHealth));
        }

        public void RefreshAccount()
        {
            var account = ResiService.SignedIn;
            // Unknown when nobody is signed in, when the plugin is not running, or when the
            // account's status text names no AccountStatus member.
            AccountStatus = account != null && PluginStarted && Enum.TryParse<AccountStatus>(account.Status, out var status) ? status : AccountStatus.Unknown;
        }

        private void OnResiStatusChanged(ProResiStatus status)
        {
            switch (status)
            {
                case ProResiStatus.Uploading:
                    // Each upload starts a fresh count with one file pending.
                    UploadInfo = new UploadInfo { FilesPending = 1 };
                    break;
                case ProResiStatus.TransferComplete:
                    // After Uploading, {Pending 1, Uploaded 0} becomes {Pending 0, Uploaded 1}, so
                    // Progress is 1.
                    UploadInfo = new UploadInfo { FilesUploaded = UploadInfo.FilesPending + UploadInfo.FilesUploaded };
                    break;
            }
            // Any status not listed, Stopped included, maps to Stopped.
            CurrentStatus = status switch
            {
                ProResiStatus.Starting => ResiStreamStatus.Starting,
                ProResiStatus.Streaming => ResiStreamStatus.Streaming,
                ProResiStatus.Stopping => ResiStreamStatus.Stopping,
                ProResiStatus.Uploading => ResiStreamStatus.Uploading,
                ProResiStatus.TransferComplete => ResiStreamStatus.TransferComplete,
                _ => ResiStreamStatus.Stopped
            };
            if (_stopAfterUpload && status == ProResiStatus.Stopped)
            {
                Stop();
            }
        }

        private void OnError(ErrorCode errors)
        {
            ErrorCodes |= errors;
            OnPropertyChanged(nameof(UploadHealth));
            // Example: with A already shown and errors A|B, unseen is B, so only B is prompted and
            // raised, while ErrorCodes keeps both flags.
            var unseen = errors & ~_errorCodesShown;
            _errorCodesShown |= errors;
            if (unseen != ErrorCode.None)
            {
                _errorPrompt?.ShowError(unseen);
                ErrorIssued?.Invoke(unseen);
            }
        }

        private void OnRemoteCaptureRequested(bool start)
        {
            // Remote requests are ignored unless the plugin is loaded.
            if (!PluginStarted)
            {
                return;
            }
            RequestedStatus = start ? ResiStreamStatus.Streaming : ResiStreamStatus.Idle;
            if (start)
            {
                StartCaptureRequested?.Invoke();
            }
            else
            {
                StopCaptureRequested?.Invoke();
            }
        }
    }
}
