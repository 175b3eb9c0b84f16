using System;
using Pro.Common.Time;

namespace ProPresenter.DO.Timer
{
    /// <summary>Counts down to a time of day, its end time (12-hour with AM/PM, or 24-hour, by <see cref="TimeFormat"/>).</summary>
    public class CountdownToTime : TimerSource
    {
        private const double HalfDay = 12 * 3600;
        private TimeFormat _timeFormat;

        public override TimerType TimerType => TimerType.CountdownToTime;

        public TimeFormat TimeFormat
        {
            get => _timeFormat;
            set => Change(ref _timeFormat, value, v => TimeFormat = v);
        }

        /// <summary>The end time on a 24-hour clock.</summary>
        public TimeSlice EndTimeOfDay
        {
            get
            {
                if (TimeFormat == TimeFormat.TwentyFourHour)
                {
                    return EndTime;
                }
                var seconds = EndTime.TotalSeconds % HalfDay;
                return TimeSlice.FromSeconds(TimeFormat == TimeFormat.PM ? seconds + HalfDay : seconds);
            }
        }

        protected override TimeSlice End => TimeSlice.Zero;

        public override bool HasEnded(TimeSlice elapsed, DateTime now) => GetTime(elapsed, now) <= TimeSlice.Zero;

        protected override TimeSlice GetTime(TimeSlice elapsed, DateTime now) => EndTimeOfDay - TimeSlice.FromTimeSpan(now.TimeOfDay);
    }
}
