/*
 * Shows one capture setup in the capture window and the settings window, and reads and writes all
 * of it through the capture service. The live flag, status text, button label and elapsed time
 * come from the service: each of these service property names is linked to the matching property
 * here. A separate stream-change event re-raises the destination, the screen and the three
 * visibility flags. Screen and destination live on the service's current Stream, so this class
 * keeps no copy of them. Both start paths ask the service for a refusal reason first and show that
 * reason instead of starting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.Localization;
using Pro.UI.Components;
using Pro.UI.DialogService;
using Pro.UI.Utility;
using ProPresenter.DO.Capture;
using ProPresenter.DO.OutputConfiguration;
using ProPresenter.DO.Resi;
using ProPresenter.UI.Capture;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
    /// <summary>The capture window: the screen, the destination (disk, RTMP, Resi) with its settings, start and stop.</summary>
    public class CaptureVM : LinkedNotifyPropertyChangedBase, ICaptureVM
    {
        private readonly ICaptureService _captureService;
        private readonly Lazy<CaptureSettingsWindow> _settingsWindow;

        public CaptureVM(ICaptureService captureService, IResiService resiService, IResiAuthorizationInteractor resiLogin)
        {
            _captureService = captureService;
            DiskCaptureVM = new DiskCaptureVM(captureService);
            RtmpCaptureVM = new RtmpCaptureVM(captureService);
            ResiVM = new ResiCaptureVM(captureService, resiService, resiLogin);
            // Lazy, so the settings window is built on first open and the same instance, bound to
            // this view model, is reused after that.
            _settingsWindow = new Lazy<CaptureSettingsWindow>(() => new CaptureSettingsWindow().WithDataContext(this));

            // Pairs service property names with the properties here that forward them; the
            // service's change notifications reach those links through the handler subscribed
            // below.
            LinkProperties(nameof(ICaptureService.IsLive), nameof(IsLive));
            LinkProperties(nameof(ICaptureService.StatusText), nameof(StatusText));
            LinkProperties(nameof(ICaptureService.StartStopButtonLabel), nameof(StartStopButtonLabel));
            LinkProperties(nameof(ICaptureService.CaptureTimeLapse), nameof(CaptureTimeLapse));
            _captureService.PropertyChanged += RaiseLinkedValues;
            // Stream-backed properties are not linked by name, so they are all re-raised whenever
            // the stream changes. The visibility flags are included because they are derived from
            // DestinationType.
            _captureService.StreamPropertyChanged += () =>
            {
                OnPropertyChanged(nameof(DestinationType));
                OnPropertyChanged(nameof(ScreenID));
                OnPropertyChanged(nameof(IsDiskVisible));
                OnPropertyChanged(nameof(IsRtmpVisible));
                OnPropertyChanged(nameof(IsResiVisible));
            };
        }

        /// <summary>
        /// Read afresh on each access, so every getter and setter here follows whatever stream the
        /// service holds at that moment.
        /// </summary>
        private Stream Stream => _captureService.Stream;

        public DiskCaptureVM DiskCaptureVM { get; }

        public RtmpCaptureVM RtmpCaptureVM { get; }

        public IResiCaptureVM ResiVM { get; }

        public bool IsLive => _captureService.IsLive;

        public string StatusText => _captureService.StatusText;

        public string StartStopButtonLabel => _captureService.StartStopButtonLabel;

        public string CaptureTimeLapse => _captureService.CaptureTimeLapse;

        /// <summary>The screens that can be captured: audience, then stage.</summary>
        public IEnumerable<ScreenArrangementBase> Screens => _captureService.AudienceScreens.Concat(_captureService.StageScreens);

        /// <summary>The screen captured.</summary>
        public Guid ScreenID
        {
            get => Stream.ScreenID;
            set
            {
                Stream.ScreenID = value;
                // Keeps the name in step with the ID by looking it up in the audience-then-stage
                // list. An ID that matches no screen leaves the name null.
                Stream.ScreenName = Screens.FirstOrDefault(s => s.ID == value)?.Name;
            }
        }

        /// <summary>
        /// A fixed list that sets the order of the destination picker.
        /// </summary>
        public IEnumerable<DestinationType> DestinationTypes { get; } = new[] { DestinationType.Disk, DestinationType.RTMP, DestinationType.Resi };

        public DestinationType DestinationType
        {
            get => Stream.DestinationType;
            set => Stream.DestinationType = value;
        }

        public bool IsDiskVisible => DestinationType == DestinationType.Disk;

        public bool IsRtmpVisible => DestinationType == DestinationType.RTMP;

        public bool IsResiVisible => DestinationType == DestinationType.Resi;

        /// <summary>
        /// Has no CanExecute, so the command is always enabled; a refusal is handled inside
        /// OnStartCaptureCommand.
        /// </summary>
        public ICommand StartCaptureCommand => new RelayCommand(OnStartCaptureCommand);

        /// <summary>
        /// Both stop commands are enabled only while the service's CanStopCapture returns true.
        /// </summary>
        public ICommand StopCaptureCommand => new RelayCommand(_captureService.StopScreenCapture, _captureService.CanStopCapture);

        public ICommand StopLocalCaptureCommand => new RelayCommand(_captureService.StopLocalCapture, _captureService.CanStopCapture);

        /// <summary>
        /// Decides by IsLive at the moment of the click. Starting goes through the same refusal
        /// check as StartCaptureCommand.
        /// </summary>
        public ICommand StartStopCaptureCommand => new RelayCommand(() =>
        {
            if (IsLive)
            {
                _captureService.StopScreenCapture();
            }
            else
            {
                OnStartCaptureCommand();
            }
        });

        public ICommand OpenCaptureSettingsCommand => new RelayCommand(OnOpenCaptureSettingsCommand);

        public void CheckResumeCapture()
        {
            _captureService.CheckResumeCapture();
        }

        public void RemoveLastCaptureInfo()
        {
            _captureService.RemoveLastCaptureInfo();
        }

        /// <summary>Starts the capture, or tells why it can't start.</summary>
        private void OnStartCaptureCommand()
        {
            var reason = _captureService.GetStartRefusalReason();
            if (reason != null)
            {
                // A non-null reason is shown in an OK dialog and the capture is not started.
                MessageDialogService.ShowDialog(LocalizedStrings.Get("RECORDING_START_REFUSED_title"), reason, DefaultButtons.Ok);
                return;
            }
            _captureService.StartScreenCapture();
        }

        private void OnOpenCaptureSettingsCommand()
        {
            // Show opens the window, and Activate brings it to the front when it is already open
            // behind others.
            _settingsWindow.Value.Show();
            _settingsWindow.Value.Activate();
        }
    }
}
