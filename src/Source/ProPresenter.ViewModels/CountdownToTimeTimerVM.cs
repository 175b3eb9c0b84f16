/*
 * View model for a timer that counts down to a clock time. While the timer is Ready it shows the
 * target time as a localized label in place of the base running time. It adds a 12/24-hour format
 * setting, which is written to the source, reported as a time edit and sent to the network link.
 */
using Pro.Common.Time;
using Pro.Localization;
using ProPresenter.Controller.NetworkAPI.Transmit;
using ProPresenter.DO.Analytics;
using ProPresenter.DO.Timer;
using ProPresenter.UI.ViewModels;

namespace ProPresenter.ViewModels
{
	public class CountdownToTimeTimerVM : TimerVM
	{
		private CountdownToTime CountdownToTime => TimerData.Source as CountdownToTime;

		/* UI */
		public override string RunningTime
		{
			get
			{
				if (this.State == TimerState.Ready)
				{
					return GetRunningTime();
				}

				return base.RunningTime;
			}
		}

		public TimeFormat TimeFormat
		{
			get
			{
				return CountdownToTime.TimeFormat;
			}
			set
			{
				if (CountdownToTime.TimeFormat != value)
				{
					CountdownToTime.TimeFormat = value;
					TimersEditEvent.Publish(EditField.Time);
					LinkTrigger?.OnConfigureTimer(TimerData);
				}
			}
		}

		public CountdownToTimeTimerVM(TimerData timerData, NetworkCommandTrigger linkTrigger) : base(timerData, linkTrigger)
		{
			this.LinkProperties(nameof(TimeFormat), nameof(TimeFormat));
		}

		/* METHODS */
		private string GetRunningTime()
		{
			// Returns null when the source is not a CountdownToTime.
			if (!(TimerData.Source is CountdownToTime countdownToTime))
			{
				return null;
			}
			// Both formats show minutes long and hide seconds. 24-hour uses a long hour, while
			// 12-hour uses a short hour and appends the localized name of the format value.
			var isTwentyFourHour = countdownToTime.TimeFormat == TimeFormat.TwentyFourHour;
			var formatData = new TimerFormatData
			{
				HourFormat = isTwentyFourHour ? TimerFormatStyle.Long : TimerFormatStyle.Short,
				MinuteFormat = TimerFormatStyle.Long,
				SecondFormat = TimerFormatStyle.Hidden
			};

			var timeString = formatData.FormatTime(countdownToTime.EndTime);
			var suffix = isTwentyFourHour ? string.Empty : LocalizedStrings.Get(countdownToTime.TimeFormat);
			// In 24-hour mode the suffix is empty, so the inserted text ends with a trailing
			// space.
			return LocalizedStrings.Get("TIMERS_WINDOW_TIMER_TYPE_COUNTDOWN_TO_TIME_text", timeString + " " + suffix);
		}
	}
}
