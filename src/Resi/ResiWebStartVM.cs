/*
 * Shows a countdown confirmation window when the controller asks to start remote capture, then
 * starts capture when the user confirms or the countdown runs out. If a stream is already live, it
 * is stopped first and restarted. Controller events open the window or stop capture.
 * Capture-service status events keep _isLive current and finish a start that was deferred until
 * the live stream went off. A one-second dispatcher timer drives the countdown, and hiding the
 * window reports the outcome held in _dialogResult.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using Pro.Common.Components;
using Pro.Localization;
using Pro.Reporting;
using Pro.UI.Components;
using ProPresenter.DO.Capture;
using ProPresenter.DO.Resi;
using ProPresenter.UI.Preferences.Resi;
using ProPresenter.UI.ViewModels.Preferences;
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.ViewModels.Preferences
{
    public class ResiWebStartVM : NotifyPropertyChangedBase, IResiWebStartVM
    {
        #region Properties

        /// <summary>
        /// Built on first access, bound to this view model, with a handler that reports the start
        /// outcome whenever the window becomes hidden.
        /// </summary>
        private readonly Lazy<ResiWebStartWindow> _window;

        private string _message;

        public string Message
        {
            get => _message;
            private set => SetValue(nameof(Message), ref _message, value);
        }

        private readonly IResiController _resiController;
        private readonly ICaptureService _captureService;
        private readonly Capture.IResiRemote _resiRemote;

        private readonly TimeSpan StartCaptureTimeInternal = TimeSpan.FromSeconds(1);
        private readonly DispatcherTimer _startCaptureTimer = new DispatcherTimer();
        /// <summary>
        /// Seconds left before the start happens on its own; Reset and the auto-begin path put it
        /// back to 15.
        /// </summary>
        private int _countDown = 15;
        private bool _isLive;
        /// <summary>
        /// Set after a begin and cleared by the next live status, so that status is not treated as
        /// a pending restart.
        /// </summary>
        private bool _isCaptureStart;

        private string _abortButtonText;

        public string AbortButtonText
        {
            get => _abortButtonText;
            set => SetValue(nameof(AbortButtonText), ref _abortButtonText, value);
        }

        private string _beginButtonText;

        public string BeginButtonText
        {
            get => _beginButtonText;
            set => SetValue(nameof(BeginButtonText), ref _beginButtonText, value);
        }

        /// <summary>
        /// Set when a begin stops a live stream that has not yet reported Off; the next non-live
        /// status consumes it and starts capture.
        /// </summary>
        private bool _shouldStartCapture = false;
        /// <summary>
        /// Null means no button was chosen: hiding then reports "failed", true reports "success"
        /// and false reports "user_canceled".
        /// </summary>
        private bool? _dialogResult;
        private readonly ICrashRecovery _crashRecovery;

        #endregion

        #region Commands

        /// <summary>
        /// A new RelayCommand is created on each get.
        /// </summary>
        public ICommand AbortCommand => new RelayCommand(OnAbortCommand);

        public ICommand BeginCommand => new RelayCommand(OnBeginCommand);

        #endregion

        #region Constructor

        public ResiWebStartVM(IResiController resiController, ICaptureService captureService, Capture.IResiRemote resiRemote, ICrashRecovery crashRecovery)
        {
            _resiController = resiController;
            _captureService = captureService;
            _resiRemote = resiRemote;
            _crashRecovery = crashRecovery;

            _window = new Lazy<ResiWebStartWindow>(() =>
            {
                var window = new ResiWebStartWindow { DataContext = this };
                window.IsVisibleChanged += (s, e) =>
                {
                    if (!window.IsVisible)
                    {
                        Stargazer.TrackEvent("remote_stream_start", new[] { ("result", _dialogResult == null ? "failed" : _dialogResult.Value ? "success" : "user_canceled") });
                    }
                };
                return window;
            });

            _resiController.StartCaptureRequested += Service_StartCaptureRequested;
            _resiController.StopCaptureRequested += Service_StopCaptureRequested;

            captureService.ScreenCaptureStatusChanged += ScreenCaptureStatusChanged;

            _startCaptureTimer.Interval = StartCaptureTimeInternal;
            _startCaptureTimer.Tick += StartCaptureTimer_Tick;
        }

        #endregion

        #region Event Handlers

        private void StartCaptureTimer_Tick(object sender, EventArgs e)
        {
            // From 15 the first tick gives 14 with the plural text; the tick reaching 1 uses the
            // singular text; the tick reaching 0 begins capture.
            _countDown--;
            Message = _isLive
                ? LocalizedStrings.Get(_countDown > 1
                    ? "RESI_CONTROL_INTERRUPTS_CURRENT_STREAM_ALERT_PLURAL_info"
                    : "RESI_CONTROL_INTERRUPTS_CURRENT_STREAM_ALERT_SINGULAR_info", _countDown)
                : LocalizedStrings.Get(_countDown > 1
                    ? "RESI_CONTROL_ACTIVATE_STREAM_PLURAL_info"
                    : "RESI_CONTROL_ACTIVATE_STREAM_SINGULAR_info", _countDown);

            if (_countDown <= 0)
            {
                OnBeginCommand();
                _countDown = 15;
            }
        }

        private void ScreenCaptureStatusChanged(ProScreenCaptureStatus recordingStatus)
        {
            // Every state other than Off counts as live.
            _isLive = recordingStatus.State != ProScreenCaptureState.kProScreenCaptureState_Off;

            if (_isLive && _isCaptureStart)
            {
                _isCaptureStart = false;
            }
            else if (_isLive == false && _shouldStartCapture)
            {
                _shouldStartCapture = false;
                OnStartCapture();
            }
        }

        private ResiWebStartWindow WebStartWindow => _window.Value;

        private void Service_StartCaptureRequested()
        {
            // Ignored while crash recovery forbids starting or a countdown is already showing, so
            // repeated requests do not restart it.
            if (_crashRecovery.CanStart == false || WebStartWindow.IsVisible) return;

            // The first message always uses the plural key, since the countdown is normally 15
            // here.
            Message = LocalizedStrings.Get(_isLive
                ? "RESI_CONTROL_INTERRUPTS_CURRENT_STREAM_ALERT_PLURAL_info"
                : "RESI_CONTROL_ACTIVATE_STREAM_PLURAL_info", _countDown);
            AbortButtonText = LocalizedStrings.Get(_isLive
                ? "RESI_CONTROL_INTERRUPTS_CURRENT_STREAM_ABORT_BUTTON_title"
                : "RESI_CONTROL_ACTIVATE_STREAM_ABORT_BUTTON_title");
            BeginButtonText = LocalizedStrings.Get(_isLive
                ? "RESI_CONTROL_INTERRUPTS_CURRENT_STREAM_CONTINUE_BUTTON_title"
                : "RESI_CONTROL_ACTIVATE_STREAM_BEGIN_BUTTON_title");

            _startCaptureTimer.Start();
            // Cleared so that a window hidden without either button is reported as failed.
            _dialogResult = default;
            WebStartWindow.Show();
        }

        private void Service_StopCaptureRequested()
        {
            // Capture is stopped only when a stream is live and no start confirmation is pending;
            // any other case is reported as no_running_stream.
            bool stopCapture = _isLive && !WebStartWindow.IsVisible;
            if (stopCapture) OnStopCapture();
            Stargazer.TrackEvent("remote_stream_stop", new[] { ("result", stopCapture ? "success" : "no_running_stream") });
        }

        private void OnAbortCommand()
        {
            _dialogResult = false;
            Reset();
            // Abort stops remote capture even when nothing is live.
            OnStopCapture();
        }

        private void OnBeginCommand()
        {
            _dialogResult = true;
            if (_isLive)
            {
                OnStopCapture();
                // _isLive changes only in ScreenCaptureStatusChanged, so it is false here only if
                // an Off status arrived during StopRemoteCapture; otherwise the start waits for
                // that status.
                if (_isLive == false)
                {
                    OnStartCapture();
                }
                else
                {
                    _shouldStartCapture = true;
                }
            }
            else
            {
                OnStartCapture();
            }
            // Set after every begin so the next live status only clears this flag.
            _isCaptureStart = true;
            Reset();
        }

        private void Reset()
        {
            // Stopping the timer first keeps it from ticking again into OnBeginCommand after the
            // window closes.
            _startCaptureTimer.Stop();
            WebStartWindow.Close();
            _countDown = 15;
        }

        private void OnStopCapture()
        {
            _resiRemote.StopRemoteCapture();
        }

        private void OnStartCapture()
        {
            // Restores the stream settings saved by crash recovery, when there are any, before
            // capture starts.
            var lastCapture = _crashRecovery.LastCapture;
            if (lastCapture != null)
            {
                _captureService.Stream.Deserialize(lastCapture);
            }
            _resiRemote.StartRemoteCapture();
        }

        #endregion
    }
}
