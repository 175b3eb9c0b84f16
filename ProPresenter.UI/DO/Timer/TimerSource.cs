using System;
using System.Text.Json.Serialization;
using Pro.Common.Time;

namespace ProPresenter.DO.Timer
{
    /// <summary>
    /// A timer's settings, and how it counts: the running time after it has run for a while, at a time of day.
    /// </summary>
    [JsonDerivedType(typeof(Countdown), "countdown")]
    [JsonDerivedType(typeof(CountdownToTime), "countdownToTime")]
    [JsonDerivedType(typeof(ElapsedTime), "elapsed")]
    public abstract class TimerSource : TimerBase
    {
        private string _name;
        private bool _isOverRunAllowed;
        private TimeSlice _startTime;
        private TimeSlice _endTime;

        public string Name
        {
            get => _name;
            set => Change(ref _name, value, v => Name = v);
        }

        /// <summary>Whether the timer runs on past its end.</summary>
        public bool IsOverRunAllowed
        {
            get => _isOverRunAllowed;
            set => Change(ref _isOverRunAllowed, value, v => IsOverRunAllowed = v);
        }

        public TimeSlice StartTime
        {
            get => _startTime;
            set => Change(ref _startTime, value, v => StartTime = v);
        }

        public TimeSlice EndTime
        {
            get => _endTime;
            set => Change(ref _endTime, value, v => EndTime = v);
        }

        /// <summary>How the running time is written.</summary>
        public TimerFormatData Format { get; set; } = new TimerFormatData
        {
            HourFormat = TimerFormatStyle.Long,
            MinuteFormat = TimerFormatStyle.Long,
            SecondFormat = TimerFormatStyle.Long
        };

        /// <summary>A new timer source of the type; an unknown type is refused.</summary>
        public static TimerSource FromType(TimerType type)
        {
            switch (type)
            {
                case TimerType.Countdown:
                    return new Countdown();
                case TimerType.CountdownToTime:
                    return new CountdownToTime();
                case TimerType.Elapsed:
                    return new ElapsedTime();
            }
            throw new NotSupportedException("Unknown timer type " + type);
        }

        /// <summary>The time shown after the timer has run for <paramref name="elapsed"/>, at <paramref name="now"/>; held at its end unless overrun is allowed.</summary>
        public TimeSlice GetRunningTime(TimeSlice elapsed, DateTime now)
            => HasEnded(elapsed, now) && !IsOverRunAllowed ? End : GetTime(elapsed, now);

        /// <summary>Whether the timer has reached its end.</summary>
        public abstract bool HasEnded(TimeSlice elapsed, DateTime now);

        /// <summary>The time shown at the end.</summary>
        protected abstract TimeSlice End { get; }

        protected abstract TimeSlice GetTime(TimeSlice elapsed, DateTime now);
    }
}
