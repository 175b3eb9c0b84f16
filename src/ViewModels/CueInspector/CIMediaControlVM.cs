/*
 * Drives the cue inspector's media transport panel for the selected media cue. Setting
 * ActiveMediaCue moves the Transport PropertyChanged subscription from the old cue's transport to
 * the new one and loads its in and out points. From then on the core manager's
 * TransportStatusChanged events refresh the elapsed and remaining times and the slider percentage.
 * User commands go back to the CoreManager, with seeks wrapped in BeginCIScrub and EndCIScrub.
 * Slider values are percentages of the media's Metadata duration, so 0 is the start and 100 is the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Pro.Common.Components;
using Pro.Common.Time;
using ProPresenterCore.ProCore.Interop;
using ProPresenterCore.ProCore.Interop.Triggering.Types;
using ProPresenter.Controller;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Media;
using ProPresenter.DO.Timer;
using ProPresenter.UI.ViewModels.CueInspector;
using Pro.UI.Components;
using Math = System.Math;

namespace ProPresenter.ViewModels.CueInspector
{
	public class CIMediaControlVM : LinkedNotifyPropertyChangedBase, ICIMediaControlVM
	{
		private bool _isPlaying;

		private CoreManager _manager;

		private MediaCue _activeMediaCue;

		private TimeSlice _inPoint;

		private TimeSlice _outPoint;

		private TimeSlice _currentTime;

		private string _currentTimeStr;

		private TimeSlice _remainingTime;

		private string _remainingTimeStr;

		private double _playPosition;

		private double _stepBackwardPosition;

		private double _stepForwardPosition;

		private double _inPosition;

		/// <summary>
		/// Set only while a transport status update is being applied; the scrub commands'
		/// can-execute checks return false during that time.
		/// </summary>
		private bool _ignoreScrubbing;

		/// <summary>
		/// True between BeginScrubCommand and EndScrubCommand. Status updates then leave the time
		/// and slider values alone, so the engine does not pull the slider away from the user's
		/// drag.
		/// </summary>
		private bool _isScrubbing;

		public bool IsPlaying
		{
			get
			{
				return _isPlaying;
			}
			set
			{
				SetValue("IsPlaying", ref _isPlaying, value);
			}
		}

		public MediaCue ActiveMediaCue
		{
			get
			{
				return _activeMediaCue;
			}
			set
			{
				SetValue("ActiveMediaCue", ref _activeMediaCue, value, OnActiveMediaCueChanged);
			}
		}

		/// <summary>
		/// Null when there is no active cue or its media does not implement ITransportMedia; most
		/// commands are disabled in that case.
		/// </summary>
		private TransportProperties Transport => (ActiveMediaCue?.MediaAction.Media as ITransportMedia)?.Transport;

		private MediaMetadata Metadata => ActiveMediaCue?.MediaAction.Media.Metadata;

		public TimeSlice InPoint
		{
			get
			{
				return _inPoint;
			}
			set
			{
				// The change callback also writes the new value to the active transport, so the
				// view model and the media stay in step. OutPoint below does the same.
				SetValue("InPoint", ref _inPoint, value, delegate(TimeSlice o, TimeSlice n)
				{
					if (Transport != null)
					{
						Transport.InPoint = n;
					}
				});
			}
		}

		public double InPosition
		{
			get
			{
				return _inPosition;
			}
			set
			{
				SetValue("InPosition", ref _inPosition, value);
			}
		}

		public TimeSlice OutPoint
		{
			get
			{
				return _outPoint;
			}
			set
			{
				SetValue("OutPoint", ref _outPoint, value, delegate(TimeSlice o, TimeSlice n)
				{
					if (Transport != null)
					{
						Transport.OutPoint = n;
					}
				});
			}
		}

		public double OutPosition
		{
			get
			{
				return _outPosition;
			}
			set
			{
				SetValue("OutPosition", ref _outPosition, value);
			}
		}

		public TimeSlice CurrentTime
		{
			get
			{
				return _currentTime;
			}
			set
			{
				SetValue("CurrentTime", ref _currentTime, value);
			}
		}

		public string CurrentTimeStr
		{
			get
			{
				return _currentTimeStr;
			}
			set
			{
				SetValue("CurrentTimeStr", ref _currentTimeStr, value);
			}
		}

		public TimeSlice RemainingTime
		{
			get
			{
				return _remainingTime;
			}
			set
			{
				SetValue("RemainingTime", ref _remainingTime, value);
			}
		}

		public string RemainingTimeStr
		{
			get
			{
				return _remainingTimeStr;
			}
			set
			{
				SetValue("RemainingTimeStr", ref _remainingTimeStr, value);
			}
		}

		public double PlayPosition
		{
			get
			{
				return _playPosition;
			}
			set
			{
				SetValue("PlayPosition", ref _playPosition, value);
			}
		}

		/// <summary>
		/// Step choices in seconds, used by the set-step-position commands below; 0 means jump
		/// straight to the start or the end.
		/// </summary>
		public IEnumerable<double> StepPositionIntervals => new double[5] { 0.0, 10.0, 30.0, 60.0, 90.0 };

		public double StepBackwardPosition
		{
			get
			{
				return _stepBackwardPosition;
			}
			set
			{
				SetValue("StepBackwardPosition", ref _stepBackwardPosition, value);
			}
		}

		public double StepForwardPosition
		{
			get
			{
				return _stepForwardPosition;
			}
			set
			{
				SetValue("StepForwardPosition", ref _stepForwardPosition, value);
			}
		}

		/// <summary>
		/// Each command getter builds a new RelayCommand on every read.
		/// </summary>
		public ICommand GoToCIMediaStartCommand => new RelayCommand(_manager.GoToStartCI);

		public ICommand GoToCIMediaEndCommand => new RelayCommand(_manager.GoToEndCI);

		public ICommand<bool> GoToCIPositionCommand => new RelayCommand<bool>(OnGoToCIPositionCommand);

		public ICommand StepCIMediaBackwardCommand => new RelayCommand(_manager.StepBackwardCI);

		public ICommand PauseCIMediaCommand => new RelayCommand(_manager.PauseCI);

		public ICommand PlayCIMediaCommand => new RelayCommand(_manager.PlayCI);

		public ICommand StepCIMediaForwardCommand => new RelayCommand(_manager.StepForwardCI);

		public ICommand SetMediaInPointCommand => new RelayCommand(OnSetVideoInPointCommand, () => Transport != null);

		public ICommand SetMediaOutPointCommand => new RelayCommand(OnSetVideoOutPointCommand, () => Transport != null);

		public ICommand JumpBack15SecondsCommand => new RelayCommand(OnJumpBack15SecondsCommand, () => Transport != null);

		public ICommand JumpForward15SecondsCommand => new RelayCommand(OnJumpForward15SecondsCommand, () => Transport != null);

		public ICommand ResetInPointCommand => new RelayCommand(OnResetInPointCommand, () => Transport != null);

		public ICommand ResetOutPointCommand => new RelayCommand(OnResetOutPointCommand, () => Transport != null);

		public ICommand BeginScrubCommand => new RelayCommand(OnBeginScrubCommand, () => !_ignoreScrubbing);

		public ICommand<double> ScrubCommand => new RelayCommand<double>(OnCIScrubCommand, (double v) => !_ignoreScrubbing);

		public ICommand EndScrubCommand => new RelayCommand(OnEndScrumComand, () => !_ignoreScrubbing);

		public ICommand<double> SetStepBackwardPositionCommand => new RelayCommand<double>(delegate(double pos)
		{
			StepBackwardPosition = pos;
			OnGoToCIPositionCommand(isBackward: true);
		});

		public ICommand<double> SetStepForwardPositionCommand => new RelayCommand<double>(delegate(double pos)
		{
			StepForwardPosition = pos;
			OnGoToCIPositionCommand(isBackward: false);
		});

		/// <summary>
		/// Hours, minutes and seconds are padded and milliseconds are left out; the formatter is
		/// asked for a decimal point in seconds.
		/// </summary>
		private static readonly TimerFormatData FormatData = new TimerFormatData
		{
			HourFormat = TimerFormatStyle.LongPadded,
			MinuteFormat = TimerFormatStyle.Padded,
			SecondFormat = TimerFormatStyle.Padded,
			MillisecondFormat = TimerFormatStyle.Omitted
		};

		/// <summary>
		/// Starts at 100 so the out marker sits at the end before any media is loaded.
		/// </summary>
		private double _outPosition = 100.0;

		public CIMediaControlVM(CoreManager manager)
		{
			_manager = manager;
			_manager.TransportStatusChanged += CoreManager_TransportStatusChanged;
			// Registers UpdateInOutPosition under the InPoint and OutPoint property names, so the
			// marker percentages follow the time values.
			LinkAction(new string[2] { "InPoint", "OutPoint" }, UpdateInOutPosition);
		}

		private void UpdateInOutPosition()
		{
			// Without metadata or a transport the previous marker positions are left unchanged.
			if (Metadata == null || Transport == null)
			{
				return;
			}
			// Converts seconds to a percentage of the duration. For example, an in point of 30 s
			// in 120 s of media gives 25.
			InPosition = Transport.InPoint.TotalSeconds / Metadata.Duration.TotalSeconds * 100.0;
			OutPosition = Transport.OutPoint.TotalSeconds / Metadata.Duration.TotalSeconds * 100.0;
		}

		private void CoreManager_TransportStatusChanged(ResourceAddress address, ProTransportStatus transportStatus)
		{
			// Only status for the cue inspector media layer is handled; events for other layers
			// are ignored.
			if (address.Layer != ProLayerIndex.VisualCueInspectorMedia)
			{
				return;
			}
			if (Metadata != null && Transport != null && !_isScrubbing)
			{
				_ignoreScrubbing = true;
				// Negative elapsed or remaining values from the engine are clamped to zero before
				// they are shown.
				double timeElapsed = Math.Max(0.0, transportStatus.TimeElapsed);
				double timeRemaining = Math.Max(0.0, transportStatus.TimeRemaining);
				CurrentTime = TimeSlice.FromSeconds(timeElapsed);
				CurrentTimeStr = TimerHelper.FormatTime(CurrentTime, transportStatus.Fps, useDecimalPointInSeconds: true, FormatData);
				RemainingTime = TimeSlice.FromSeconds(timeRemaining);
				RemainingTimeStr = TimerHelper.FormatTime(RemainingTime, transportStatus.Fps, useDecimalPointInSeconds: true, FormatData);
				PlayPosition = timeElapsed / Metadata.Duration.TotalSeconds * 100.0;
				_ignoreScrubbing = false;
			}
			// IsPlaying is updated even while scrubbing or when no transport is present.
			IsPlaying = transportStatus.IsPlaying;
		}

		/// <summary>
		/// Seeks to a step position. Backward measures StepBackwardPosition from the start; forward
		/// measures StepForwardPosition back from the end. With a null duration the lifted &gt;=
		/// comparison is false. Example: duration 120 s and step 30 seeks to 30 s backward or 90 s
		/// forward.
		/// </summary>
		private void OnGoToCIPositionCommand(bool isBackward)
		{
			_manager.BeginCIScrub();
			if (isBackward)
			{
				TimeSlice stepBackwardTime = TimeSlice.FromSeconds(StepBackwardPosition);
				TimeSlice? mediaDuration = ActiveMediaCue?.MediaAction.MediaDuration;
				// A step at or past the duration clamps to the end when going backward.
				if (stepBackwardTime >= mediaDuration)
				{
					_manager.GoToEndCI();
				}
				else if (StepBackwardPosition == 0.0)
				{
					_manager.GoToStartCI();
				}
				else
				{
					_manager.SetCIVideoPos(TimeSlice.FromSeconds(StepBackwardPosition));
				}
			}
			else
			{
				TimeSlice stepForwardTime = TimeSlice.FromSeconds(StepForwardPosition);
				TimeSlice? mediaDuration = ActiveMediaCue?.MediaAction.MediaDuration;
				// Going forward this case jumps to the start, and a zero step jumps to the end.
				if (stepForwardTime >= mediaDuration)
				{
					_manager.GoToStartCI();
				}
				else if (StepForwardPosition == 0.0)
				{
					_manager.GoToEndCI();
				}
				else
				{
					_manager.SetCIVideoPos(TimeSlice.FromSeconds(ActiveMediaCue.MediaAction.MediaDuration.TotalSeconds - StepForwardPosition));
				}
			}
			_manager.EndCIScrub();
		}

		private void OnSetVideoInPointCommand()
		{
			// While playing, the last reported elapsed time is used. While paused, the slider
			// percentage is converted to a time, because the user may have moved it.
			InPoint = (IsPlaying ? _currentTime : PlayPositionToTime(PlayPosition));
			// The InPoint setter has already written the value to Transport, so the manager
			// receives the new in point.
			_manager.MarkCIInPoint(Transport.InPoint);
		}

		private void OnSetVideoOutPointCommand()
		{
			OutPoint = (IsPlaying ? _currentTime : PlayPositionToTime(PlayPosition));
			_manager.MarkCIOutPoint(Transport.OutPoint);
		}

		private void OnJumpForward15SecondsCommand()
		{
			_manager.BeginCIScrub();
			// The target is based on the last reported elapsed time and is not clamped here.
			_manager.SetCIVideoPos(TimeSlice.FromSeconds(_currentTime.TotalSeconds + 15.0));
			_manager.EndCIScrub();
		}

		private void OnJumpBack15SecondsCommand()
		{
			_manager.BeginCIScrub();
			_manager.SetCIVideoPos(TimeSlice.FromSeconds(_currentTime.TotalSeconds - 15.0));
			_manager.EndCIScrub();
		}

		private void OnResetInPointCommand()
		{
			if (Transport != null)
			{
				InPoint = TimeSlice.Zero;
				_manager.MarkCIInPoint(Transport.InPoint);
			}
		}

		private void OnResetOutPointCommand()
		{
			if (Transport != null)
			{
				// Resetting the out point restores the transport's EndPoint rather than the
				// metadata duration.
				OutPoint = Transport.EndPoint;
				_manager.MarkCIOutPoint(Transport.OutPoint);
			}
		}

		private void OnBeginScrubCommand()
		{
			_isScrubbing = true;
			_manager.BeginCIScrub();
		}

		private void OnCIScrubCommand(double percentValue)
		{
			if (Metadata != null)
			{
				_manager.SetCIVideoPos(PlayPositionToTime(percentValue));
			}
		}

		private void OnEndScrumComand()
		{
			_isScrubbing = false;
			_manager.EndCIScrub();
		}

		/// <summary>
		/// Turns a slider percentage into a time. Negative values become 0, values above 100 are
		/// not clamped, and 50 on 200 s media gives 100 s.
		/// </summary>
		private TimeSlice PlayPositionToTime(double position)
		{
			return TimeSlice.FromSeconds(Math.Max(0.0, position) / 100.0 * Metadata.Duration.TotalSeconds);
		}

		public void SetToCurrentFrame()
		{
			// Media that is not VisualMedia is left unchanged. For video, the current elapsed time
			// is stored as the thumbnail position before the thumbnail is regenerated.
			if (ActiveMediaCue.MediaAction.Media is VisualMedia visualMedia)
			{
				if (visualMedia is IVideoMedia videoMedia)
				{
					videoMedia.Video.ThumbnailPosition = CurrentTime.TotalSeconds;
				}
				visualMedia.SetThumbnailToCurrentFrame();
			}
		}

		private void OnActiveMediaCueChanged(MediaCue o, MediaCue n)
		{
			if (o != null)
			{
				// Unsubscribing from the old transport stops its property changes from raising
				// linked values on this view model after the switch.
				TransportProperties oldTransport = (o?.MediaAction.Media as ITransportMedia)?.Transport;
				if (oldTransport != null)
				{
					oldTransport.PropertyChanged -= RaiseLinkedValues;
				}
			}
			if (n != null)
			{
				TransportProperties newTransport = (n?.MediaAction.Media as ITransportMedia)?.Transport;
				if (newTransport != null)
				{
					newTransport.PropertyChanged += RaiseLinkedValues;
				}
			}
			// Media without a transport gets zero in and out points.
			InPoint = Transport?.InPoint ?? TimeSlice.Zero;
			OutPoint = Transport?.OutPoint ?? TimeSlice.Zero;
			UpdateInOutPosition();
		}
	}
}
