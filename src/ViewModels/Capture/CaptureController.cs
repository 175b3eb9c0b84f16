/*
 * Connects the capture engine, the Resi controller and crash recovery in one bindable view model
 * that starts and stops disk, RTMP and Resi captures and reports their status. Engine status
 * callbacks are filtered by the default stream's ID and update the raw capture state, the stream
 * and disk status and the counters. Setter callbacks then derive IsLive, CaptureStatus, the
 * combined State and its color, and push a summary back to ICapture and to a CaptureStatusUpdated
 * event. Resi controller property changes arrive through RaiseLinkedValues and the links
 * registered in the constructor, which raise matching notifications here or rerun status logic.
 * Stream, encoder and destination changes are forwarded as StreamPropertyChanged, and their
 * handlers are reattached whenever streams or destinations are added or removed.
 */
using Pro.Common.Collections;
using Pro.Common.Components;
using Pro.Common.OAuth;
using Pro.Common.Time;
using Pro.Common.Utility;
using Pro.DO.Storage;
using Pro.Localization;
using Pro.Reporting;
using ProPresenterCore.ProCore.Interop;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Capture;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Resi;
using ProPresenter.DO.Timer;
using ProPresenter.UI.Theming;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Threading;
using P = ProPresenter.DO.Capture;

namespace ProPresenter.ViewModels.Capture
{
    public partial class CaptureController : Pro.Common.Components.LinkedNotifyPropertyChangedBase,
        P.ICaptureService, P.IResiService, IResiRemote
    {
        #region Private Fields
        /// <summary>
        /// Engine facade: it supplies screens, capture settings and codecs, raises per-stream
        /// status callbacks and receives the summarized status back in OnCaptureInformationUpdated.
        /// </summary>
        private readonly ICapture _capture;
        /// <summary>
        /// Shows start errors and disk-space prompts; the constructor falls back to a new
        /// CapturePrompt when none is passed.
        /// </summary>
        private readonly ICapturePrompt _capturePrompt;
        private readonly IResiController _resiController;
        /// <summary>
        /// Holds the last-capture record. It is saved before each start, removed on a failed start,
        /// on stop or on blocking Resi errors, and consulted by CheckResumeCapture.
        /// </summary>
        private readonly ICrashRecovery _crashRecovery;

        /// <summary>
        /// Shared formatter whose hour and minute styles are rewritten on every CaptureTimeLapse
        /// read, so its settings always reflect the most recent read.
        /// </summary>
        private readonly TimerFormatData _formatter = new TimerFormatData(TimerFormatStyle.Hours, TimerFormatStyle.MinutesHoursOnly, TimerFormatStyle.SecondsMinutesHoursOnly, TimerFormatStyle.DisplayAll);
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// Elapsed recording time, rebuilt from _captureRecordTime on each status callback for the
        /// default stream.
        /// </summary>
        private TimeSlice _captureTimeLapse;
        private int _droppedFrames;
        private double _percentDroppedFrames;
        private double _bitRate;
        /// <summary>
        /// Raw state reported by the engine; IsLive is derived from it, while _state holds the
        /// final state after the disk and upload checks.
        /// </summary>
        private State _captureState;
        private State _state;
        private StreamStatus _streamStatus;
        private DiskStatus _diskStatus;
        /// <summary>
        /// Empty for Resi destinations; otherwise the file name from the latest status callback for
        /// the default stream.
        /// </summary>
        private RelativePath _captureFile = RelativePath.Empty;
        /// <summary>
        /// Current record time in seconds, as passed to TimeSlice.FromSeconds and rounded for the
        /// stop_capture duration.
        /// </summary>
        private double _captureRecordTime;
        /// <summary>
        /// Button-facing status. For Resi destinations it follows the controller's CurrentStatus;
        /// otherwise CheckLive derives it from IsLive.
        /// </summary>
        private CaptureStatus _captureStatus = CaptureStatus.NotCapturing;

        private string _eventName;
        private string _socialDescription;
        /// <summary>
        /// Set when a Resi resume is requested before the plugin has started.
        /// OnCheckResiResumeStream consumes it later, and starting or stopping a capture clears it.
        /// </summary>
        private bool _checkResiResume;
        private SolidColorBrush _stateColor;
        #endregion

        #region Events
        /// <summary>
        /// Subscriptions go straight to the engine's event, so handlers see updates for every
        /// stream, not just the default stream.
        /// </summary>
        public event ScreenCaptureStatusChangedDelegate ScreenCaptureStatusChanged
        {
            add { _capture.ScreenCaptureStatusChanged += value; }
            remove { _capture.ScreenCaptureStatusChanged -= value; }
        }

        /// <summary>
        /// Raised for any change to the stream, its encoder, its destinations or the set of
        /// streams, with no detail about what changed.
        /// </summary>
        public event Action StreamPropertyChanged;
        #endregion

        #region Properties
        public CaptureStatus CaptureStatus
        {
            get => _captureStatus;
            // Changing the status also raises a notification for StartStopButtonLabel, whose text
            // depends on it.
            private set => SetValue(nameof(CaptureStatus), ref _captureStatus, value, null, false, nameof(StartStopButtonLabel));
        }

        public AudienceScreenArrangementCollection AudienceScreens => _capture.AudienceScreens;

        public StageScreenArrangementCollection StageScreens => _capture.StageScreens;

        public Stream Stream => _capture.CaptureSettings.DefaultStream;

        /// <summary>
        /// First destination of this type in the default stream; null when there is none or no
        /// default stream. Several checks below test its presence rather than Destination.
        /// </summary>
        public DiskDestination DiskDestination => Stream?.OfType<DiskDestination>().FirstOrDefault();

        public RTMPDestination RTMPDestination => Stream?.OfType<RTMPDestination>().FirstOrDefault();

        public ResiDestination ResiDestination => Stream?.OfType<ResiDestination>().FirstOrDefault();

        /// <summary>
        /// Formatted on each read. With 45 minutes elapsed Hours is 0, so the hour and minute
        /// styles are used; at 1 hour 30 minutes Hours is 1 and the styles shift down to the minute
        /// and second styles.
        /// </summary>
        public string CaptureTimeLapse
        {
            get
            {
                if (_captureTimeLapse.Hours <= 0)
                {
                    _formatter.HourFormat = TimerFormatStyle.Hours;
                    _formatter.MinuteFormat = TimerFormatStyle.MinutesHoursOnly;
                }
                else
                {
                    _formatter.HourFormat = TimerFormatStyle.MinutesHoursOnly;
                    _formatter.MinuteFormat = TimerFormatStyle.SecondsMinutesHoursOnly;
                }
                return _formatter.FormatTime(_captureTimeLapse);
            }
        }

        /// <summary>
        /// Any raw state other than Idle counts as live, including Warning and Error.
        /// </summary>
        public bool IsLive => CaptureState != State.Idle;

        private State CaptureState
        {
            get => _captureState;
            // A change first recomputes CaptureStatus and raises the IsLive notification, then
            // folds disk and upload health into State.
            set => SetValue(nameof(CaptureState), ref _captureState, value, (o, n) =>
            {
                CheckLive();
                UpdateFinalState();
            }, null, false);
        }

        public string StreamStatusText => GetCaptureStreamStatusText();

        public string ResiStreamStatusText => GetResiStreamStatusText();

        /// <summary>
        /// Null when not live. Otherwise it is the capture text, followed by a newline and the Resi
        /// text only when that text is non-empty.
        /// </summary>
        public string StatusText => !IsLive
            ? null
            : StreamStatusText + (string.IsNullOrEmpty(ResiStreamStatusText) ? string.Empty : Environment.NewLine) + ResiStreamStatusText;

        public State State
        {
            get => _state;
            // Each State change recolors the button through StateToColor.
            private set => SetValue(nameof(State), ref _state, value, (o, n) => StateColor = StateToColor(n), null, false);
        }

        public SolidColorBrush StateColor
        {
            get => _stateColor;
            private set => SetValue(nameof(StateColor), ref _stateColor, value, null, null, false);
        }

        public StreamStatus StreamStatus
        {
            get => _streamStatus;
            // Stream status feeds both status texts, so both are renotified alongside the live
            // check.
            private set => SetValue(nameof(StreamStatus), ref _streamStatus, value, (o, n) =>
            {
                CheckLive();
                OnPropertyChanged(nameof(StreamStatusText));
                OnPropertyChanged(nameof(ResiStreamStatusText));
            }, null, false);
        }

        public int DroppedFrames
        {
            get => _droppedFrames;
            private set => SetValue(nameof(DroppedFrames), ref _droppedFrames, value, null, null, false);
        }

        public double PercentDroppedFrames
        {
            get => _percentDroppedFrames;
            private set => SetValue(nameof(PercentDroppedFrames), ref _percentDroppedFrames, value, null, null, false);
        }

        public double BitRate
        {
            get => _bitRate;
            private set => SetValue(nameof(BitRate), ref _bitRate, value, null, null, false);
        }

        public DiskStatus DiskStatus
        {
            get => _diskStatus;
            // A changed disk status runs CheckDiskStatus, which may open a prompt and stop capture
            // from inside this setter.
            private set => SetValue(nameof(DiskStatus), ref _diskStatus, value, (o, n) => CheckDiskStatus(n), null, false);
        }

        public RelativePath CaptureFile
        {
            get => _captureFile;
            set => SetValue(nameof(CaptureFile), ref _captureFile, value, null, null, false);
        }

        public string StartStopButtonLabel => GetStartStopButtonLabel();

        /// <summary>
        /// Defaults to Disk when there is no default stream, so labels and checks then use the
        /// non-Resi behavior.
        /// </summary>
        private DestinationType Destination => Stream?.DestinationType ?? DestinationType.Disk;

        /// <summary>
        /// This member and those below read the Resi controller afresh on each access; their change
        /// notifications come from the links set up in the constructor.
        /// </summary>
        public bool PluginStarted => _resiController.PluginStarted;

        public CredentialState AuthorizationState => _resiController.AuthorizationState;

        public AccountStatus AccountStatus => _resiController.AccountStatus;

        public UpdateStatus UpdateStatus => _resiController.UpdateStatus;

        public ResiStreamStatus ResiStreamStatus => _resiController.CurrentStatus;

        public UploadHealth UploadHealth => _resiController.UploadHealth;

        public ErrorCode ErrorCodes => _resiController.ErrorCodes;

        public UploadInfo UploadInfo => _resiController.UploadInfo;

        public double DownloadProgress => _resiController.DownloadProgress;

        public string CustomerName => _resiController.UserName;

        public string EncoderName => _resiController.EncoderName;

        public Version PluginVersion => _resiController.PluginVersion;

        public bool PluginInstalled => _resiController.PluginInstalled;

        public bool UpdateAvailable => _resiController.UpdateAvailable;

        public string Schedule => _resiController.Schedule;

        public IEnumerable<IDestinationGroup> ResiDestinationGroups => _resiController.DestinationGroups;

        public IEnumerable<IEncoderProfile> ResiEncoderProfiles => _resiController.EncoderProfiles;

        public string EventName
        {
            get => _eventName;
            set => SetValue(nameof(EventName), ref _eventName, value, null, null, false);
        }

        public string SocialDescription
        {
            get => _socialDescription;
            set => SetValue(nameof(SocialDescription), ref _socialDescription, value, null, null, false);
        }
        #endregion

        /// <summary>
        /// Wires every event source before first use. capturePrompt is optional, and the Dispatcher
        /// stored is the one belonging to the constructing thread.
        /// </summary>
        public CaptureController(ICapture capture, IResiController resiController,
                                 ICrashRecovery crashRecovery, ICapturePrompt capturePrompt = null)
        {
            _capture = capture;
            _resiController = resiController;
            _capturePrompt = capturePrompt ?? new CapturePrompt();
            _crashRecovery = crashRecovery;
            _dispatcher = Dispatcher.CurrentDispatcher;
            // Callbacks for every stream reach the handler, which filters them by the default
            // stream's ID.
            _capture.ScreenCaptureStatusChanged += CoreManager_ScreenCaptureStatusChanged;
            // Each link pairs a property name raised through RaiseLinkedValues with a notification
            // or action here. LinkProperties can rename, so the controller's UserName surfaces as
            // CustomerName.
            this.LinkAction(nameof(P.ICaptureService.AuthorizationState), OnAuthorizationChanged);
            this.LinkProperties("AccountStatus", nameof(P.IResiService.AccountStatus));
            this.LinkProperties("UpdateStatus", nameof(P.IResiService.UpdateStatus));
            this.LinkProperties("UserName", nameof(P.IResiService.CustomerName));
            this.LinkProperties("EncoderName", nameof(P.IResiService.EncoderName));
            this.LinkProperties("PluginVersion", nameof(P.IResiService.PluginVersion));
            this.LinkProperties("PluginInstalled", nameof(P.IResiService.PluginInstalled));
            this.LinkProperties("UpdateAvailable", nameof(P.IResiService.UpdateAvailable));
            this.LinkProperties("Schedule", nameof(P.IResiService.Schedule));
            this.LinkProperties("DownloadProgress", nameof(P.IResiService.DownloadProgress));
            this.LinkProperties("DestinationGroups", nameof(P.IResiService.ResiDestinationGroups));
            this.LinkProperties("EncoderProfiles", nameof(P.IResiService.ResiEncoderProfiles));
            // For a Resi destination the controller's status drives CaptureStatus: Stopping,
            // Starting and Streaming map across, and any other value, such as Idle, becomes
            // NotCapturing. Without a Resi destination the change is ignored here.
            this.LinkAction("CurrentStatus", () =>
            {
                if (ResiDestination != null)
                {
                    CaptureStatus = _resiController.CurrentStatus switch
                    {
                        ResiStreamStatus.Stopping => CaptureStatus.Stopping,
                        ResiStreamStatus.Starting => CaptureStatus.Starting,
                        ResiStreamStatus.Streaming => CaptureStatus.Capturing,
                        _ => CaptureStatus.NotCapturing,
                    };
                    OnPropertyChanged(nameof(P.ICaptureService.StartStopButtonLabel));
                    OnPropertyChanged(nameof(P.IResiService.ResiStreamStatus));
                }
            });
            // Plugin start both notifies and retries a deferred resume; RequestedStatus changes
            // retry it too, because the resume also depends on that value.
            this.LinkAction(nameof(P.ICaptureService.PluginStarted), () =>
            {
                OnPropertyChanged(nameof(P.ICaptureService.PluginStarted));
                OnCheckResiResumeStream();
            });
            this.LinkAction("RequestedStatus", OnCheckResiResumeStream);
            this.LinkProperties("UploadInfo", nameof(P.IResiService.UploadInfo));
            // Upload health and error codes both feed UpdateFinalState and the status texts, so
            // each change recomputes State and renotifies both texts.
            this.LinkAction(nameof(P.IResiService.UploadHealth), () =>
            {
                OnPropertyChanged(nameof(P.IResiService.UploadHealth));
                UpdateFinalState();
                OnPropertyChanged(nameof(P.ICaptureService.StreamStatusText));
                OnPropertyChanged(nameof(P.ICaptureService.ResiStreamStatusText));
            });
            this.LinkAction(nameof(P.ICaptureService.ErrorCodes), () =>
            {
                OnPropertyChanged(nameof(P.ICaptureService.ErrorCodes));
                UpdateFinalState();
                OnPropertyChanged(nameof(P.ICaptureService.StreamStatusText));
                OnPropertyChanged(nameof(P.ICaptureService.ResiStreamStatusText));
            });
            if (_resiController != null)
            {
                // Routes every controller property change into the links registered above.
                _resiController.PropertyChanged += RaiseLinkedValues;
                // Only the two blocking codes end a Resi session, tested on the accumulated
                // ErrorCodes rather than the issued code. A live capture is stopped as a non-user
                // stop, so the event details are kept. The crash record is then dropped and the
                // status reset even when nothing was live.
                _resiController.ErrorIssued += (ErrorCode e) =>
                {
                    if (Destination == DestinationType.Resi && (_resiController.ErrorCodes.HasFlag(ErrorCode.DESTINATION_GROUP_IN_USE) ||
                                                                _resiController.ErrorCodes.HasFlag(ErrorCode.NONSTREAMING_BANDWIDTH)))
                    {
                        if (IsLive)
                            OnStopScreenCapture(false);
                        _crashRecovery.RemoveLastCaptureInfo();
                        CaptureStatus = CaptureStatus.NotCapturing;
                    }
                };
            }
            // Button labels differ for Resi, so a destination change renotifies the label.
            this.LinkProperties("DestinationType", nameof(P.ICaptureService.StartStopButtonLabel));
            // Changes to any of these stream, encoder or destination settings are forwarded as
            // StreamPropertyChanged.
            this.LinkAction(new string[] { "ScreenID", "ScreenName", "DestinationType",
                                                    "Location", "Address", "Key",
                                                    "Codec", "Resolution", "VideoWidth", "VideoHeight",
                                                    "FrameRate", "IsInterlaced", "VideoBitrate",
                                                    "Profile", "Group", }, NotifyPropertyChanged);
            // Only the default stream present at construction is set up directly; streams added
            // later are attached by the collection handler.
            _capture.CaptureSettings.CollectionChanged += CaptureSettings_CollectionChanged;
            SetupStream(Stream);
        }

        #region Property Changed/Collection Changed Event Handling
        /// <summary>
        /// Consumes the deferred-resume flag once the plugin has started. The resume runs only if
        /// the controller's requested status is Idle, but the flag is cleared either way, so each
        /// request gets at most one attempt.
        /// </summary>
        private void OnCheckResiResumeStream()
        {
            if (PluginStarted && _checkResiResume)
            {
                if (_resiController.RequestedStatus == ResiStreamStatus.Idle)
                    _crashRecovery.CheckResumeCapture();
                _checkResiResume = false;
            }
        }

        /// <summary>
        /// Once credentials become Ok, an idle stream is switched to the Resi destination; a live
        /// capture keeps its current destination.
        /// </summary>
        private void OnAuthorizationChanged()
        {
            OnPropertyChanged(nameof(P.ICaptureService.AuthorizationState));
            if (_resiController.AuthorizationState == CredentialState.Ok && !IsLive)
                Stream.DestinationType = DestinationType.Resi;
        }

        /// <summary>
        /// Removed streams are detached before added ones are attached, so a stream that appears in
        /// both lists ends up with exactly one set of handlers.
        /// </summary>
        private void CaptureSettings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            (e.OldItems as IEnumerable)?.OfType<Stream>().ForEach(TearDownStream);
            (e.NewItems as IEnumerable)?.OfType<Stream>().ForEach(SetupStream);
            NotifyPropertyChanged();
        }

        /// <summary>
        /// Must mirror SetupStream exactly, including the encoder and each current destination, or
        /// a removed stream keeps raising linked values.
        /// </summary>
        private void TearDownStream(Stream stream)
        {
            stream.PropertyChanged -= RaiseLinkedValues;
            stream.Encoder.PropertyChanged -= RaiseLinkedValues;
            stream.ForEach(d => d.PropertyChanged -= RaiseLinkedValues);
            stream.CollectionChanged -= Stream_CollectionChanged;
        }

        /// <summary>
        /// Attaches to the stream, its encoder and the destinations present now; destinations added
        /// later are attached in Stream_CollectionChanged.
        /// </summary>
        private void SetupStream(Stream stream)
        {
            stream.PropertyChanged += RaiseLinkedValues;
            stream.Encoder.PropertyChanged += RaiseLinkedValues;
            stream.ForEach(d => d.PropertyChanged += RaiseLinkedValues);
            stream.CollectionChanged += Stream_CollectionChanged;
        }

        /// <summary>
        /// Keeps the per-destination handlers in step with the stream's destination list, then
        /// reports the change.
        /// </summary>
        private void Stream_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            (e.OldItems as IEnumerable)?.OfType<IDestination>().ForEach(d => d.PropertyChanged -= RaiseLinkedValues);
            (e.NewItems as IEnumerable)?.OfType<IDestination>().ForEach(d => d.PropertyChanged += RaiseLinkedValues);
            NotifyPropertyChanged();
        }

        /// <summary>
        /// Handler form used by LinkAction; the arguments are not needed because listeners receive
        /// no detail.
        /// </summary>
        private void NotifyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged();
        }

        private void NotifyPropertyChanged()
        {
            StreamPropertyChanged?.Invoke();
        }
        #endregion

        #region Capture Control
        /// <summary>
        /// Fields and derived properties update only for the default stream, matched by turning the
        /// status's StreamID bytes into a Guid. Callbacks for other streams still refresh the time
        /// lapse, the label and the published summary.
        /// </summary>
        private void CoreManager_ScreenCaptureStatusChanged(ProScreenCaptureStatus captureStatus)
        {
            var guid = new Guid(captureStatus.StreamID.Bytes);
            if (Stream != null && Stream.ID == guid)
            {
                _captureRecordTime = captureStatus.CurrentRecordTime;
                // Record time is in seconds, so 3725 gives 1 hour, 2 minutes and 5 seconds.
                _captureTimeLapse = TimeSlice.FromSeconds(_captureRecordTime);
                // Setting the raw state runs CheckLive and UpdateFinalState before the remaining
                // fields below are assigned.
                CaptureState = captureStatus.State.ToState();
                StreamStatus = captureStatus.StreamStatus.ToStatus();
                DroppedFrames = captureStatus.DroppedFrames;
                PercentDroppedFrames = captureStatus.PercentDroppedFrames;
                // The engine value is divided by one million, so 4,500,000 becomes 4.5.
                BitRate = captureStatus.BitRate / 1000000d;

                // Disk status is read only when a disk destination exists, so an RTMP-only or Resi
                // stream does not trigger disk prompts.
                if (DiskDestination != null)
                    DiskStatus = captureStatus.DiskStatus.ToStatus();
                // Resi captures have no local file name. If building the path throws, CaptureFile
                // keeps its previous value.
                try
                {
                    CaptureFile = Destination == DestinationType.Resi ? RelativePath.Empty : new RelativePath(captureStatus.FileName, false);
                }
                catch { }
            }
            OnPropertyChanged(nameof(P.ICaptureService.CaptureTimeLapse));
            OnPropertyChanged(nameof(P.ICaptureService.StartStopButtonLabel));
            OnCaptureInformationUpdated();
        }

        /// <summary>
        /// Starts from the raw state. Low disk while live replaces it with Warning, even over
        /// Error. For Resi, upload Warning gives Warning unless the state is already Error, while
        /// Cutoff or SERVICE_BLOCKED forces Error. Raw Good with disk Ok and Resi upload Warning
        /// gives Warning; adding SERVICE_BLOCKED gives Error.
        /// </summary>
        private void UpdateFinalState()
        {
            var newState = CaptureState;
            if (IsLive && DiskStatus == DiskStatus.Low)
                newState = State.Warning;
            if (Destination == DestinationType.Resi)
            {
                switch (UploadHealth)
                {
                    case UploadHealth.Warning:
                        if (newState != State.Error)
                            newState = State.Warning;
                        break;

                    case UploadHealth.Cutoff:
                        newState = State.Error;
                        break;

                    default:
                        // Do nothing
                        break;
                }
                if (ErrorCodes.HasFlag(ErrorCode.SERVICE_BLOCKED))
                {
                    newState = State.Error;
                }
            }
            // The summary is pushed even when State is unchanged, since the status text may have
            // changed.
            State = newState;
            OnCaptureInformationUpdated();
        }

        /// <summary>
        /// Error texts cover only the three remote stream statuses. Any Warning gives the warning
        /// text, and everything else, including Error with another stream status, reads as active.
        /// </summary>
        private string GetCaptureStreamStatusText()
        {
            return (CaptureState, StreamStatus) switch
            {
                (State.Error, StreamStatus.RemoteError) => LocalizedStrings.Get("RECORDING_BUTTON_CONTEXT_MENU_CONNECTION_FAILED_title"),
                (State.Error, StreamStatus.RemoteReconnecting) => LocalizedStrings.Get("RECORDING_BUTTON_CONTEXT_MENU_RECONNECTING_title"),
                (State.Error, StreamStatus.RemoteConnectionLost) => LocalizedStrings.Get("RECORDING_BUTTON_CONTEXT_MENU_CONNECTION_LOST_title"),
                (State.Warning, _) => LocalizedStrings.Get("RECORDING_BUTTON_CONTEXT_MENU_WARNING_title"),
                _ => LocalizedStrings.Get("RECORDING_BUTTON_CONTEXT_MENU_ACTIVE_title"),
            };
        }

        /// <summary>
        /// Only the first matching flag in this fixed order is shown: with both
        /// FOLDER_STREAM_STOPPED and SERVICE_BLOCKED set, only the folder-stop text appears.
        /// Non-Resi destinations always yield an empty string.
        /// </summary>
        private string GetResiStreamStatusText()
        {
            StringBuilder builder = new StringBuilder();
            if (Destination == DestinationType.Resi)
            {
                if (ErrorCodes.HasFlag(ErrorCode.CENTRAL_STREAM_STARTED))
                {
                    builder.AppendLine(LocalizedStrings.Get("RESI_STREAM_ERROR_CODE_CENTRAL_START_title"));
                }
                else if (ErrorCodes.HasFlag(ErrorCode.FOLDER_STREAM_STARTED))
                {
                    builder.AppendLine(LocalizedStrings.Get("RESI_STREAM_ERROR_CODE_FOLDER_START_title"));
                }
                else if (ErrorCodes.HasFlag(ErrorCode.UNKNOWN_START_EVENT))
                {
                    builder.AppendLine(LocalizedStrings.Get("RESI_STREAM_ERROR_CODE_UNKNOWN_START_title"));
                }
                else if (ErrorCodes.HasFlag(ErrorCode.CENTRAL_STREAM_STOPPED))
                {
                    builder.AppendLine(LocalizedStrings.Get("RESI_STREAM_ERROR_CODE_CENTRAL_STOP_title"));
                }
                else if (ErrorCodes.HasFlag(ErrorCode.FOLDER_STREAM_STOPPED))
                {
                    builder.AppendLine(LocalizedStrings.Get("RESI_STREAM_ERROR_CODE_FOLDER_STOP_title"));
                }
                else if (ErrorCodes.HasFlag(ErrorCode.UNKNOWN_STOP_EVENT))
                {
                    builder.AppendLine(LocalizedStrings.Get("RESI_STREAM_ERROR_CODE_UNKNOWN_STOP_title"));
                }
                else if (ErrorCodes.HasFlag(ErrorCode.DESTINATION_GROUP_IN_USE))
                {
                    builder.AppendLine(LocalizedStrings.Get("RESI_STREAM_ERROR_CODE_DESTINATION_GROUP_IN_USE_title"));
                }
                else if (ErrorCodes.HasFlag(ErrorCode.SERVICE_BLOCKED))
                {
                    builder.AppendLine(LocalizedStrings.Get("RESI_STREAM_ERROR_CODE_NETWORK_OFFLINE_title"));
                }
                else if (ErrorCodes.HasFlag(ErrorCode.UNKNOWN_ERROR))
                {
                    builder.AppendLine(LocalizedStrings.Get("RESI_STREAM_ERROR_CODE_UNKNOWN_title"));
                }
            }

            // Trim drops the newline added by AppendLine. An empty result is returned as is so
            // StatusText can skip it; otherwise it is wrapped in the localized format.
            var result = builder.ToString().Trim();
            return string.IsNullOrEmpty(result) ? result : LocalizedStrings.Get("RESI_STREAM_ERROR_FORMAT_label", result);
        }

        /// <summary>
        /// Sends the time (null when not live), the combined status text and the button color
        /// (Transparent when there is none) to the engine, then publishes the state, the formatted
        /// time lapse and the text.
        /// </summary>
        private void OnCaptureInformationUpdated()
        {
            var captureTimeLapse = IsLive ? TimeSlice.FromSeconds(_captureRecordTime) : (TimeSlice?)null;
            var statusText = StatusText;
            var stateColor = StateColor?.Color ?? Colors.Transparent;
            _capture.UpdateCaptureInformation(captureTimeLapse, statusText, stateColor);
            ProPresenter.DO.Events.CaptureStatusUpdated.Publish(State, CaptureTimeLapse, statusText);
        }

        /// <summary>
        /// Returns whatever the callback has assigned by the time this method returns, filtered to
        /// the destination; if the callback has not run yet, the result is empty.
        /// </summary>
        public IEnumerable<Codec> GetAvailableCodecs(DestinationType destination)
        {
            Codec[] codecs = new Codec[0];
            _capture.GetAvailableCodecs((result) =>
            {
                codecs = result.Select(r => r.ToCodec()).AvailableFor(destination).ToArray();
            });
            return codecs;
        }

        /// <summary>
        /// Does nothing without a default stream. It marks Starting, cancels any pending Resi
        /// resume and builds the record request; the Resi fields stay zero or empty unless a Resi
        /// destination exists.
        /// </summary>
        public void StartScreenCapture()
        {
            if (Stream == null)
                return;

            CaptureStatus = CaptureStatus.Starting;
            _checkResiResume = false;
            RelativePath resiSegmentPath = RelativePath.Empty;
            var stream = Stream;
            uint gop = 0;
            double segmentSize = 0;
            string destGroup = string.Empty;
            uint bufSize = 0;
            uint maxRate = 0;
            uint minRate = 0;
            // For Resi, the selected encoder profile, when found, overwrites the stream's bitrate,
            // resolution and frame rate; the hardware H.264 codec is set even when no profile
            // matches.
            if (ResiDestination != null)
            {
                destGroup = ResiDestination.Group.ToString();
                var profile = ResiEncoderProfiles.FirstOrDefault(p => p.ID == ResiDestination.Profile);
                if (profile != null)
                {
                    gop = profile.Gop;
                    segmentSize = profile.SegmentSizeUs;
                    bufSize = profile.VideoBufSize;
                    maxRate = profile.VideoMaxRate;
                    minRate = profile.VideoMinRate;
                    stream.Encoder.UpdateVideoBitRate(profile.VideoBitRate);
                    stream.Encoder.Resolution = profile.Resolution;
                    stream.Encoder.FrameRate = profile.FrameRate;
                }
                stream.Encoder.Codec = Codec.H264HardwareEncoder;
                // Each start gets a fresh, uniquely named working directory under the default Resi
                // temp folder, created before the request is sent; other destinations send an
                // empty path.
                resiSegmentPath = new RelativePath(System.IO.Path.Combine(CommonPaths.DefaultResiTemp, Guid.NewGuid().ToString()), false);
                System.IO.Directory.CreateDirectory((string)resiSegmentPath);
            }
            // Null event name and description are sent as empty strings.
            var request = new Pro.SerializationInterop.RVProtoData.RecordRequest()
            {
                Stream = stream.Serialize(),
                WorkingDirectory = resiSegmentPath.Serialize(),
                Resi = new Pro.SerializationInterop.RVProtoData.RecordRequest.Types.Resi()
                {
                    Gop = gop,
                    SegmentSize = segmentSize,
                    DestinationGroupId = destGroup,
                    BufSize = bufSize,
                    MaxRate = maxRate,
                    MinRate = minRate,
                    EventName = EventName ?? string.Empty,
                    SocialDescription = SocialDescription ?? string.Empty
                }
            };

            // Saved before starting so the record exists while the start is in progress; it is
            // removed again below if the start fails.
            _crashRecovery.SaveLastCaptureInfo();
            var result = _capture.StartScreenCapture(request, out var errorType);
            var streamStarted = result == ProResult.NoError;
            // Sends one analytics event per destination type with the encoder settings and whether
            // the start succeeded. The RTMP event also includes the host part of the address, and
            // other destination types send nothing.
            switch (stream.DestinationType)
            {
                case DestinationType.Disk:
                    Stargazer.TrackEvent("start_capture_disk",
                        ("codec", stream.Encoder.Codec.GetEnumDescription()),
                        ("resolution", $"{{{stream.Encoder.VideoWidth}, {stream.Encoder.VideoHeight}}}"),
                        ("frame_rate", stream.Encoder.FrameRate.GetEnumDescription()),
                        ("stream_started", streamStarted.ToStargazerValue()),
                        ("video_bitrate", stream.Encoder.VideoBitrate.ToString()));
                    break;

                case DestinationType.RTMP:
                    Stargazer.TrackEvent("start_capture_rtmp",
                        ("codec", stream.Encoder.Codec.GetEnumDescription()),
                        ("resolution", $"{{{stream.Encoder.VideoWidth}, {stream.Encoder.VideoHeight}}}"),
                        ("frame_rate", stream.Encoder.FrameRate.GetEnumDescription()),
                        ("host", new Uri(stream.FirstOf<RTMPDestination>().Address).Host),
                        ("stream_started", streamStarted.ToStargazerValue()),
                        ("video_bitrate", stream.Encoder.VideoBitrate.ToString()));
                    break;

                case DestinationType.Resi:
                    Stargazer.TrackEvent("start_capture_resi",
                        ("codec", stream.Encoder.Codec.GetEnumDescription()),
                        ("resolution", $"{{{stream.Encoder.VideoWidth}, {stream.Encoder.VideoHeight}}}"),
                        ("frame_rate", stream.Encoder.FrameRate.GetEnumDescription()),
                        ("stream_started", streamStarted.ToStargazerValue()),
                        ("video_bitrate", stream.Encoder.VideoBitrate.ToString()));
                    break;
            }
            // The shown error codes are reset after every start attempt, whether or not it
            // succeeded.
            _resiController.ResetErrorCodesShown();
            // On failure the status, the crash record and the error prompt are handled here. On
            // success CaptureStatus stays at Starting until status callbacks or the Resi link move
            // it on.
            if (result != ProResult.NoError)
            {
                CaptureStatus = CaptureStatus.NotCapturing;
                _crashRecovery.RemoveLastCaptureInfo();
                _capturePrompt.ShowStartCaptureError(result, errorType);
            }
            OnPropertyChanged(nameof(P.ICaptureService.StartStopButtonLabel));
        }

        public void StopScreenCapture()
        {
            OnStopScreenCapture(true);
        }

        /// <summary>
        /// userAction separates user stops, which clear the event name and description, from
        /// automatic stops (Resi errors, low disk) that keep them. If nothing is live the status
        /// drops straight from Stopping to NotCapturing; otherwise it stays Stopping until
        /// callbacks update it.
        /// </summary>
        private void OnStopScreenCapture(bool userAction)
        {
            if (Stream == null)
                return;
            CaptureStatus = CaptureStatus.Stopping;

            if (!IsLive)
                CaptureStatus = CaptureStatus.NotCapturing;

            if (userAction)
            {
                EventName = string.Empty;
                SocialDescription = string.Empty;
            }
            _checkResiResume = false;
            var guid = Stream.ID;
            _crashRecovery.RemoveLastCaptureInfo();
            _capture.StopScreenCapture(guid);
            // Duration and percentage are rounded to whole numbers: 125.6 seconds gives 126, and
            // 0.0123 times 100 gives 1.
            Stargazer.TrackEvent("stop_capture",
                ("duration", ((long)Math.Round(_captureRecordTime)).ToString()),
                ("dropped_frames", DroppedFrames.ToString()),
                ("percent_dropped_frames", ((long)Math.Round(PercentDroppedFrames * 100)).ToString()));
            OnPropertyChanged(nameof(P.ICaptureService.StartStopButtonLabel));
        }

        /// <summary>
        /// Stops only the local part of the capture through the engine. Unlike OnStopScreenCapture,
        /// it leaves CaptureStatus, the event details and the crash record untouched.
        /// </summary>
        public void StopLocalCapture()
        {
            if (Stream == null)
                return;

            var guid = Stream.ID;
            _capture.StopLocalScreenCapture(guid);
            Stargazer.TrackEvent("stop_capture",
                ("duration", ((long)Math.Round(_captureRecordTime)).ToString()),
                ("dropped_frames", DroppedFrames.ToString()),
                ("percent_dropped_frames", ((long)Math.Round(PercentDroppedFrames * 100)).ToString()));
        }

        /// <summary>
        /// Ok does nothing; any value other than Low, Critical or Ok throws NotSupportedException
        /// from inside the DiskStatus setter.
        /// </summary>
        private void CheckDiskStatus(DiskStatus diskStatus)
        {
            switch (diskStatus)
            {
                case DiskStatus.Low: HandleLowDiskSpace(); break;
                case DiskStatus.Critical: HandleCriticalDiskSpace(); break;
                case DiskStatus.Ok: break;
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The prompt is told whether an RTMP destination exists. Stop ends the whole capture as a
        /// non-user stop, StopBackupOnly ends only local recording, and Continue leaves capture
        /// running.
        /// </summary>
        private void HandleLowDiskSpace()
        {
            switch (_capturePrompt.ShowLowSpace(RTMPDestination != null))
            {
                case DiskWarningButtons.Stop: OnStopScreenCapture(false); break;
                case DiskWarningButtons.StopBackupOnly: StopLocalCapture(); break;
                case DiskWarningButtons.Continue: break;
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Critical space only shows a prompt; no stop is issued here.
        /// </summary>
        private void HandleCriticalDiskSpace()
        {
            _capturePrompt.ShowCritical();
        }
        #endregion

        #region Resi.TV Service Methods
        /// <summary>
        /// Busy means a Resi destination exists and the controller reports any status other than
        /// Idle or None, such as Starting or Stopping.
        /// </summary>
        public bool IsResiBusy() => ResiDestination != null && _resiController.CurrentStatus != ResiStreamStatus.Idle
                                                            && _resiController.CurrentStatus != ResiStreamStatus.None;

        public void ShowMoreInfo()
        {
            _resiController.ShowMoreInfo();
        }

        public bool CanShowMoreInfo()
        {
            return _resiController.CanShowMoreInfo();
        }

        public void Download()
        {
            _resiController.Download();
        }

        /// <summary>
        /// Switches to Resi and repairs stale selections before checking. A missing group falls
        /// back to the first group; a missing profile falls back to the first profile with height
        /// 720 and 60 fps, else to the first profile, using Guid.Empty when a list is empty.
        /// canStart then repeats the full check plus both ID matches.
        /// </summary>
        public void StartRemoteCapture()
        {
            bool canStart()
            {
                return CanStartCapture()
                    && ResiDestinationGroups.Any(g => g.ID == ResiDestination.Group)
                    && ResiEncoderProfiles.Any(p => p.ID == ResiDestination.Profile);
            }
            Stream.DestinationType = DestinationType.Resi;
            if (!ResiDestinationGroups.Any(g => g.ID == ResiDestination.Group))
                ResiDestination.Group = ResiDestinationGroups.FirstOrDefault()?.ID ?? Guid.Empty;
            if (!ResiEncoderProfiles.Any(p => p.ID == ResiDestination.Profile))
                ResiDestination.Profile = (ResiEncoderProfiles.FirstOrDefault(p => p.Resolution.Y == 720 && p.FrameRate == FrameRate.FPS60) ?? ResiEncoderProfiles.FirstOrDefault())?.ID ?? Guid.Empty;
            if (!canStart())
                return;
            StartScreenCapture();
        }

        /// <summary>
        /// With a live capture this is a user stop; otherwise the stop request goes only to the
        /// Resi controller.
        /// </summary>
        public void StopRemoteCapture()
        {
            if (IsLive)
            {
                OnStopScreenCapture(true);
            }
            else
            {
                _resiController.StopStream();
            }
        }

        /// <summary>
        /// Every destination needs nothing capturing or live and the chosen screen found among
        /// audience screens, then stage screens, via FirstOrDefaultBy on ID and name. Disk also
        /// needs a valid location; RTMP needs a valid address, internet, and a valid location when
        /// a disk destination is also present. Resi needs internet, authorization, the plugin, a
        /// valid account, known group and profile, and an Idle controller.
        /// </summary>
        public bool CanStartCapture()
        {
            var screenId = Stream.ScreenID;
            var screen = Stream.ScreenName;
            var hasLocation = DiskDestination?.Location?.IsValid ?? false;
            var address = RTMPDestination?.Address ?? string.Empty;
            var dual = RTMPDestination != null && DiskDestination != null;
            bool canStart() => (CaptureStatus == CaptureStatus.NotCapturing && !IsLive)
                && (AudienceScreens.FirstOrDefaultBy(s => s.ID == screenId, s => s.Name == screen)
                        ?? (ScreenArrangementBase)StageScreens.FirstOrDefaultBy(s => s.ID == screenId, s => s.Name == screen)) != null;
            switch (Destination)
            {
                case DestinationType.Disk:
                    return canStart() && hasLocation;
                case DestinationType.RTMP:
                    return canStart() && RTMPDestination.IsValidAddress(address) && InternetAccessCheck.IsInternetAvailable()
                        && (!dual || hasLocation);
                case DestinationType.Resi:
                    return canStart() && InternetAccessCheck.IsInternetAvailable() && ResiDestination != null
                        && AuthorizationState == CredentialState.Ok && PluginInstalled && AccountStatus == AccountStatus.Valid
                        && ResiDestinationGroups.Any(g => g.ID == ResiDestination.Group)
                        && ResiEncoderProfiles.Any(p => p.ID == ResiDestination.Profile)
                        && _resiController.CurrentStatus == ResiStreamStatus.Idle;
                default:
                    return canStart();
            }
        }

        /// <summary>
        /// Resi also requires the controller to report Streaming; any other destination type can
        /// never stop.
        /// </summary>
        public bool CanStopCapture()
        {
            return Destination switch
            {
                DestinationType.Disk or DestinationType.RTMP => CaptureStatus == CaptureStatus.Capturing && IsLive,
                DestinationType.Resi => CaptureStatus == CaptureStatus.Capturing && IsLive && _resiController.CurrentStatus == ResiStreamStatus.Streaming,
                _ => false,
            };
        }

        public void RemoveLastCaptureInfo()
        {
            _crashRecovery.RemoveLastCaptureInfo();
        }

        /// <summary>
        /// Nothing is resumed if the last capture was stopped. For a Resi capture whose plugin has
        /// not started, the flag defers the resume to the PluginStarted or RequestedStatus links;
        /// non-Resi captures go straight to crash recovery.
        /// </summary>
        public void CheckResumeCapture()
        {
            if (!_crashRecovery.CaptureStopped)
            {
                if (_crashRecovery.LastCaptureDestinationType == DestinationType.Resi)
                {
                    if (_resiController.PluginStarted)
                        OnCheckResiResumeStream();
                    else
                        _checkResiResume = true;
                }
                else
                    _crashRecovery.CheckResumeCapture();
            }
        }

        public void CancelDownload()
        {
            _resiController.CancelDownload();
        }
        #endregion

        #region Property Computation and Auto Calculations
        /// <summary>
        /// Only non-Resi destinations derive CaptureStatus from IsLive, so a raw Idle state gives
        /// NotCapturing; with a Resi destination, the CurrentStatus link owns CaptureStatus.
        /// </summary>
        private void CheckLive()
        {
            if (ResiDestination == null)
            {
                CaptureStatus = IsLive ? CaptureStatus.Capturing : CaptureStatus.NotCapturing;
            }
            OnPropertyChanged(nameof(P.ICaptureService.IsLive));
        }

        /// <summary>
        /// Idle and any other unlisted state map to a transparent brush; the rest come from the
        /// active theme.
        /// </summary>
        private static SolidColorBrush StateToColor(State state)
        {
            return state switch
            {
                State.Good => AppTheme.Active.RECORDBUTTONACTIVE,
                State.Warning => AppTheme.Active.RECORDBUTTONCAUTION,
                State.Error => AppTheme.Active.RECORDBUTTONERROR,
                _ => Brushes.Transparent,
            };
        }

        /// <summary>
        /// Chooses stream or capture wording by Destination; any status outside the four cases
        /// gives an empty label.
        /// </summary>
        private string GetStartStopButtonLabel()
        {
            string result = string.Empty;
            switch (CaptureStatus)
            {
                case CaptureStatus.Starting:
                    result = Destination == DestinationType.Resi
                                ? LocalizedStrings.Get("RECORDING_WINDOW_STARTING_STREAM_BUTTON_label")
                                : LocalizedStrings.Get("RECORDING_WINDOW_STARTING_CAPTURE_BUTTON_label");
                    break;

                case CaptureStatus.Capturing:
                    result = Destination == DestinationType.Resi
                                ? LocalizedStrings.Get("RECORDING_WINDOW_STOP_STREAMING_BUTTON_label")
                                : LocalizedStrings.Get("RECORDING_WINDOW_STOP_CAPTURE_BUTTON_label");
                    break;

                case CaptureStatus.Stopping:
                    result = Destination == DestinationType.Resi
                                ? LocalizedStrings.Get("RECORDING_WINDOW_STOPPING_STREAM_BUTTON_label")
                                : LocalizedStrings.Get("RECORDING_WINDOW_STOPPING_CAPTURE_BUTTON_label");
                    break;

                case CaptureStatus.NotCapturing:
                    result = Destination == DestinationType.Resi
                                ? LocalizedStrings.Get("RECORDING_WINDOW_START_STREAMING_BUTTON_label")
                                : LocalizedStrings.Get("RECORDING_WINDOW_START_CAPTURE_BUTTON_label");
                    break;
            }
            return result;
        }

        public void AbortFileUpload()
        {
            _resiController.AbortUpload();
        }

        public void PrepareForShutdown()
        {
            _resiController.PrepareForShutdown();
        }

        public void RefreshDestinationGroups()
        {
            _resiController.RefreshDestinationGroups();
        }
        #endregion
    }
}
