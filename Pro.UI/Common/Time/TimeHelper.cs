namespace Pro.Common.Time
{
    public static class TimeHelper
    {
        /// <summary>A total play length as h:mm:ss, or m:ss under an hour.</summary>
        public static string GetFormattedTotalLength(TimeSlice length)
        {
            var span = length.ToTimeSpan();
            return span.TotalHours >= 1
                ? string.Format("{0}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds)
                : string.Format("{0}:{1:00}", span.Minutes, span.Seconds);
        }
    }
}
