using System;
using System.Collections.Generic;
using Pro.Common.Time;

namespace ProPresenter.DO.Timer
{
    /// <summary>
    /// How a time is written: a style for each of its hours, minutes and seconds, joined with ':'.
    /// </summary>
    public partial class TimerFormatData
    {
        public TimerFormatData()
        {
        }

        public TimerFormatStyle HourFormat { get; set; }

        public TimerFormatStyle MinuteFormat { get; set; }

        public TimerFormatStyle SecondFormat { get; set; }

        public string FormatTime(TimeSlice time)
        {
            // Fractions are cut off, and the sign is added back only for a nonzero result, so -0.5
            // s writes no minus.
            var seconds = (long)Math.Abs(time.TotalSeconds);
            var parts = new List<string>();
            // Hours don't wrap at 24, and a hidden part's amount isn't carried into the next: 3725
            // s with all Long gives 01:02:05, and with hours hidden gives 02:05.
            Add(parts, HourFormat, seconds / 3600);
            Add(parts, MinuteFormat, seconds / 60 % 60);
            Add(parts, SecondFormat, seconds % 60);
            return (time.TotalSeconds < 0 && seconds > 0 ? "-" : string.Empty) + string.Join(":", parts);
        }

        private static void Add(List<string> parts, TimerFormatStyle style, long value)
        {
            if (style != TimerFormatStyle.Hidden)
            {
                parts.Add(value.ToString(style == TimerFormatStyle.Long ? "00" : "0"));
            }
        }
    }
}
