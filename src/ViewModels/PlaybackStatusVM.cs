/*
 * Shows the transport status of one view: elapsed and remaining time, percent position, play state
 * and slide auto-advance progress. It is fed by CoreManager events and by the media provider's
 * triggered media. Transport commands (play, pause, scrub, 15-second jumps and jumps to a set time
 * before the end) go to the manager through ViewAction. ViewAction is given one action each for
 * presentation background, announcement background and audio. Status is kept only while the
 * triggered media supports transport, and is cleared when it stops doing so. Position changes are
 * wrapped in begin and end scrub, which pauses playback and then resumes it.
 */
using ProPresenterCore.ProCore.Interop;
using ProPresenterCore.ProCore.Interop.Triggering.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ProPresenter.UI.TransportStatus;
using ProPresenter.UI.ViewModels;
using Pro.Common.Components;
using Pro.Common.Time;
using ProPresenter.Controller;
using ProPresenter.DO;
using ProPresenter.DO.Media;
using ProPresenter.DO.Timer;
using Pro.UI.Components;

namespace ProPresenter.ViewModels
{
	public class PlaybackStatusVM : LinkedNotifyPropertyChangedBase, IPlaybackStatusVM
	{
		public PlaybackStatusVM(CoreManager manager, TransportStatusView view, ITransportMediaProvider mediaProvider)
		{
			_manager = manager;

			if (_manager != null)
			{
				_manager.TransportStatusChanged += CoreManager_TransportStatusChanged;
				_manager.WillGotoNextUpdated += CoreManager_WillGotoNextUpdated;
			}
			
			_view = view;

			// Without a media provider TriggeredMedia stays null, so IsEnabled stays false and
			// every command that checks it does nothing.
			if (mediaProvider != null)
			{
				mediaProvider.MediaTriggered += m => TriggeredMedia = m;
			}

			// Both time strings start from zero with a frame rate of 0. The flag argument is false
			// only for the ProGraphics view.
			CurrentTimeStr = ProPresenter.DO.Timer.TimerHelper.FormatTime(TimeSlice.Zero, 0, _view != TransportStatusView.ProGraphics, FormatData);
			RemainingTimeStr = ProPresenter.DO.Timer.TimerHelper.FormatTime(TimeSlice.Zero, 0, _view != TransportStatusView.ProGraphics, FormatData);
		}

		private readonly CoreManager _manager;
		private readonly TransportStatusView _view;

		private bool _isEnabled;
		public bool IsEnabled
		{
			get { return _isEnabled; }
			// Turning IsEnabled off clears the displayed times, position and play state through
			// ResetStatus.
			private set { SetValue(nameof(IsEnabled), ref _isEnabled, value, (o, n) => { if (!n) ResetStatus(); }); }
		}

		private TimeSlice _currentTime;
		public TimeSlice CurrentTime
		{
			get { return _currentTime; }
			private set { SetValue(nameof(CurrentTime), ref _currentTime, value); }
		}

		private string _currentTimeStr;
		public string CurrentTimeStr
		{
			get { return _currentTimeStr; }
			private set { SetValue(nameof(CurrentTimeStr), ref _currentTimeStr, value); }
		}
		
		private TimeSlice _remainingTime;
		public TimeSlice RemainingTime
		{
			get { return _remainingTime; }
			private set { SetValue(nameof(RemainingTime), ref _remainingTime, value); }
		}
		
		private string _remainingTimeStr;
		public string RemainingTimeStr
		{
			get { return _remainingTimeStr; }
			private set { SetValue(nameof(RemainingTimeStr), ref _remainingTimeStr, value); }
		}

		private double _playPosition;
		public double PlayPosition
		{
			get { return _playPosition; }
			private set { SetValue(nameof(PlayPosition), ref _playPosition, value); }
		}

		private MediaStatus _playbackStatus = MediaStatus.Stopped;
		public MediaStatus PlaybackStatus
		{
			get { return _playbackStatus; }
			private set { SetValue(nameof(PlaybackStatus), ref _playbackStatus, value); }
		}
		
		/// <summary>
		/// True between begin and end scrub. While it is set, incoming status updates are dropped
		/// so they do not move values the user is dragging.
		/// </summary>
		private bool _isScrubbing;
		private MediaBase _triggeredMedia;
		public MediaBase TriggeredMedia
		{
			get { return _triggeredMedia; }
			private set { SetValue(nameof(TriggeredMedia), ref _triggeredMedia, value, (o, n) =>
			{
				// Enabled only when the new media implements ITransportMedia, so null or any other
				// media disables the controls.
				IsEnabled = (null != (n as ITransportMedia));
				
				OnPropertyChanged(nameof(MediaName));
			}); }
		}

		public string MediaName => TriggeredMedia?.SourceFile.Filename ?? string.Empty;

		private bool _willAutoAdvance;
		public bool WillAutoAdvance
		{
			get { return _willAutoAdvance; }
			private set { SetValue(nameof(WillAutoAdvance), ref _willAutoAdvance, value); }
		}
		
		private double _autoAdvanceProgress;
		public double AutoAdvanceProgress
		{
			get { return _autoAdvanceProgress; }
			private set { SetValue(nameof(AutoAdvanceProgress), ref _autoAdvanceProgress, value); }
		}

		/// <summary>
		/// Seconds before the end used by GotoPositionCommand. With the default of 10 and 120
		/// seconds in total, the jump goes to 110 seconds.
		/// </summary>
		private double _stepForwardPosition = 10;
		public double StepForwardPosition
		{
			get { return _stepForwardPosition; }
			private set { SetValue(nameof(StepForwardPosition), ref _stepForwardPosition, value); }
		}

		public IEnumerable<double> StepPositionIntervals { get { return new double[] { 0, 10, 30, 60, 90 }; } }
		
		
		/// <summary>
		/// Set while the code itself writes status values. The scrub commands cannot execute while
		/// it is set, so those writes are not sent back as user scrubs.
		/// </summary>
		private bool _ignoreScrubbing;
		/// <summary>
		/// Remembers whether playback was running when the scrub began, so that ending the scrub
		/// can start it again.
		/// </summary>
		private bool _resumePlaying;

		/// <summary>
		/// Total length, taken from the latest status update as elapsed time plus remaining time.
		/// </summary>
		private TimeSlice EndTime => RemainingTime + CurrentTime;

		private static readonly TimerFormatData FormatData = new TimerFormatData();

		/// <summary>
		/// Times are shown as 24-hour hours with 60-step minutes and seconds, and no milliseconds.
		/// </summary>
		static PlaybackStatusVM()
		{
			FormatData.HourFormat = TimerFormatStyle.Clock24;
			FormatData.MinuteFormat = TimerFormatStyle.Clock60;
			FormatData.SecondFormat = TimerFormatStyle.Clock60;
			FormatData.MillisecondFormat = TimerFormatStyle.None;
		}


		private void CoreManager_TransportStatusChanged(ResourceAddress address, ProTransportStatus transportStatus)
		{
			// Only process updates if the media supports transport controls
			if (!(TriggeredMedia is ITransportMedia)) return;
				
			// Process stream time updates not in scrubbing mode
			if (address.Layer.ToTransportStatusView() == _view && !_isScrubbing)
			{
				_ignoreScrubbing = true;

				// Negative times from the core are treated as 0.
				double timeElapsed = Math.Max(0, transportStatus.TimeElapsed);
				double timeRemaining = Math.Max(0, transportStatus.TimeRemaining);

				this.CurrentTime = TimeSlice.FromSeconds(timeElapsed);
				this.CurrentTimeStr = ProPresenter.DO.Timer.TimerHelper.FormatTime(this.CurrentTime, transportStatus.Fps, _view != TransportStatusView.ProGraphics, FormatData);
				this.RemainingTime = TimeSlice.FromSeconds(timeRemaining);
				this.RemainingTimeStr = ProPresenter.DO.Timer.TimerHelper.FormatTime(this.RemainingTime, transportStatus.Fps, _view != TransportStatusView.ProGraphics, FormatData);
				// Percent through the media: 30 s elapsed and 90 s remaining give 30 / 120 * 100 =
				// 25. When both are 0, the position is 0, which avoids dividing by zero.
				this.PlayPosition = (timeRemaining + timeElapsed) > 0 ? (timeElapsed / (timeRemaining + timeElapsed) * 100.0) : 0;
				this.PlaybackStatus = transportStatus.IsPlaying ? MediaStatus.Playing : MediaStatus.Stopped;

				_ignoreScrubbing = false;
			}
		}

		private void CoreManager_WillGotoNextUpdated(ProLayerIndex layer, bool willAutoAdvance, double progress)
		{
			// Only process updates for the designated slide layer
			if (layer.ToTransportStatusView() == _view && layer != ProLayerIndex.ProGraphics)
			{
				this.WillAutoAdvance = willAutoAdvance;
				this.AutoAdvanceProgress = progress;
			}
		}

		private void ResetStatus()
		{
			_ignoreScrubbing = true;

			this.CurrentTime = TimeSlice.Zero;
			this.RemainingTime = TimeSlice.Zero;
			this.CurrentTimeStr = ProPresenter.DO.Timer.TimerHelper.FormatTime(TimeSlice.Zero, 0, _view != TransportStatusView.ProGraphics, FormatData);
			this.RemainingTimeStr = ProPresenter.DO.Timer.TimerHelper.FormatTime(TimeSlice.Zero, 0, _view != TransportStatusView.ProGraphics, FormatData);
			this.PlayPosition = 0;
			this.PlaybackStatus = MediaStatus.Stopped;

			_ignoreScrubbing = false;
		}


		/// <summary>
		/// Each read of a command property builds a new RelayCommand.
		/// </summary>
		public ICommand PlayCommand => new RelayCommand(OnPlayCommand);

		public ICommand PauseCommand => new RelayCommand(OnPauseCommand);

		public ICommand BeginScrubCommand => new RelayCommand(OnBeginScrubCommand, () => !_ignoreScrubbing);

		public ICommand<double> ScrubCommand => new RelayCommand<double>(OnScrubCommand, v => !_ignoreScrubbing);

		public ICommand EndScrubCommand => new RelayCommand(OnEndScrubCommand, () => !_ignoreScrubbing);

		public ICommand JumpBack15SecondsCommand => new RelayCommand(OnJumpBack15SecondsCommand);

		public ICommand JumpForward15SecondsCommand => new RelayCommand(OnJumpForward15SecondsCommand);

		public ICommand<double> SetStepForwardPositionCommand => new RelayCommand<double>(OnSetStepForwardPositionCommand);

		public ICommand GotoPositionCommand => new RelayCommand(() => OnGotoPositionCommand(StepForwardPosition));
		
		
		private void OnPlayCommand()
		{
			if (!_isEnabled) return;

			_view.ViewAction(() => _manager.PlayPresentationBackground(), () => _manager.PlayAnnouncementBackground(), () => _manager.PlayAudio(AudioType.Audio));
		}

		private void OnPauseCommand()
		{
			if (!_isEnabled) return;

			_view.ViewAction(() => _manager.PausePresentationBackground(), () => _manager.PauseAnnouncementBackground(), () => _manager.PauseAudio(AudioType.Audio));
		}

		/// <summary>
		/// If the media is playing, it is paused before the scrub starts, and OnEndScrubCommand
		/// starts it again.
		/// </summary>
		private void OnBeginScrubCommand()
		{
			if (!_isEnabled) return;

			_isScrubbing = true;

			_resumePlaying = PlaybackStatus == MediaStatus.Playing;

			if (_resumePlaying)
				OnPauseCommand();

			_view.ViewAction(() => _manager.BeginPresentationBackgroundScrub(), () => _manager.BeginAnnouncementBackgroundScrub(), () => _manager.BeginAudioScrub(AudioType.Audio));
		}

		private void OnScrubCommand(double percentValue)
		{
			if (!_isEnabled) return;

			// Maps a slider percentage to seconds: 50 with a 200-second total gives 100 s.
			// Negative values become 0.
			double time = Math.Max(0, percentValue) / 100 * EndTime.TotalSeconds;

			_view.ViewAction(() => _manager.ScrubPresentationBackground(time), () => _manager.ScrubAnnouncementBackground(time), () => _manager.ScrubAudio(AudioType.Audio, time));
		}

		private void OnEndScrubCommand()
		{
			if (!_isEnabled) return;

			_isScrubbing = false;

			_view.ViewAction(() => _manager.EndPresentationBackgroundScrub(), () => _manager.EndAnnouncementBackgroundScrub(), () => _manager.EndAudioScrub(AudioType.Audio));

			if (_resumePlaying)
				OnPlayCommand();
		}

		/// <summary>
		/// Wrapped in begin and end scrub so that playing media pauses and resumes around the jump.
		/// The target is the current time minus 15 seconds, and the skip is also reported to the
		/// network command trigger.
		/// </summary>
		private void OnJumpBack15SecondsCommand()
		{
			OnBeginScrubCommand();
			_view.ViewAction(() => _manager.SetPresentationBackgroundPos(CurrentTime.TotalSeconds - 15), () => _manager.SetAnnouncementBackgroundPos(CurrentTime.TotalSeconds - 15), () => _manager.SetAudioPos(AudioType.Audio, CurrentTime.TotalSeconds - 15));
			_manager.NetworkCommandTrigger.OnSkipBackward(_view.ToProLayerIndex(), 15);
			OnEndScrubCommand();
		}

		private void OnJumpForward15SecondsCommand()
		{
			OnBeginScrubCommand();
			_view.ViewAction(() => _manager.SetPresentationBackgroundPos(CurrentTime.TotalSeconds + 15), () => _manager.SetAnnouncementBackgroundPos(CurrentTime.TotalSeconds + 15), () => _manager.SetAudioPos(AudioType.Audio, CurrentTime.TotalSeconds + 15));
			_manager.NetworkCommandTrigger.OnSkipForward(_view.ToProLayerIndex(), 15);
			OnEndScrubCommand();
		}

		/// <summary>
		/// Stores the chosen step and then jumps to it at once.
		/// </summary>
		private void OnSetStepForwardPositionCommand(double pos)
		{
			StepForwardPosition = pos;
			OnGotoPositionCommand(pos);
		}

		private void OnGotoPositionCommand(double pos)
		{
			OnBeginScrubCommand();
			// Turns "seconds before the end" into an absolute time: with a 120-second total, 30
			// gives 90. A step of 0 or less gives the end, and a step equal to the total gives 0,
			// the start.
			pos = EndTime.TotalSeconds - pos;
			if (pos >= EndTime.TotalSeconds)
				_view.ViewAction(() => _manager.GotoPresentationBackgroundEnd(), () => _manager.GotoAnnouncementBackgroundEnd(), () => _manager.GotoAudioEnd(AudioType.Audio));
			else if (pos == 0)
				_view.ViewAction(() => _manager.GotoPresentationBackgroundStart(), () => _manager.GotoAnnouncementBackgroundStart(), () => _manager.GotoAudioStart(AudioType.Audio));
			else
				_view.ViewAction(() => _manager.SetPresentationBackgroundPos(pos), () => _manager.SetAnnouncementBackgroundPos(pos), () => _manager.SetAudioPos(AudioType.Audio, pos));
			// The reported position is truncated to whole seconds.
			_manager.NetworkCommandTrigger.OnGotoEnd(_view.ToProLayerIndex(), (int)pos);
			OnEndScrubCommand();
		}
	}
}
