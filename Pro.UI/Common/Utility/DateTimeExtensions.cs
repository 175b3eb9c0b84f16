using System;

namespace Pro.Common.Utility
{
    public static class DateTimeExtensions
    {
        /// <summary>The same time with its seconds set to zero (the fraction of a second stays).</summary>
        public static DateTime TruncateSeconds(this DateTime date) => date.AddSeconds(-date.Second);

        /// <summary>The same time without the fraction of a second.</summary>
        public static DateTime TruncateMilliseconds(this DateTime date) => date.AddTicks(-(date.Ticks % TimeSpan.TicksPerSecond));
    }
}
