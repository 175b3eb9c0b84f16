namespace Pro.Common.Time
{
    public static class TimeHelper
    {
        /// <summary>A total play length as hh:mm:ss; empty when there is none.</summary>
        public static string GetFormattedTotalLength(TimeSlice length)
        {
            return length.TotalSeconds <= 0 ? string.Empty : TimeSliceHelper.TimeSliceToString(length);
        }
    }
}
