/*
 * Formats a slice as hours, minutes and seconds, dropping the fraction of a second.
 */
using System;

namespace Pro.Common.Time
{
    public static class TimeSliceHelper
    {
        /// <summary>The time as [-]hh:mm:ss, in whole seconds.</summary>
        public static string TimeSliceToString(TimeSlice time)
        {
            var seconds = (long)Math.Abs(time.TotalSeconds);
            // A minus sign shows only when whole seconds remain: -0.4 seconds truncates to 0 and
            // prints 00:00:00 with no sign.
            var sign = time.TotalSeconds < 0 && seconds > 0 ? "-" : string.Empty;
            // Hours do not wrap at a day: 90000 seconds prints 25:00:00.
            return string.Format("{0}{1:00}:{2:00}:{3:00}", sign, seconds / 3600, seconds / 60 % 60, seconds % 60);
        }
    }
}
