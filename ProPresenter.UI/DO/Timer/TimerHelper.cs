using Pro.Common.Time;

namespace ProPresenter.DO.Timer
{
    public static class TimerHelper
    {
        /// <summary>The time as the format writes it; with frames, the frame within the second follows when the format shows milliseconds.</summary>
        public static string FormatTime(TimeSlice time, double fps, bool withFrames, TimerFormatData format)
        {
            var text = format.FormatTime(time);
            if (withFrames && fps > 0 && format.MillisecondFormat != TimerFormatStyle.Hidden)
            {
                text += ":" + ((int)(time.TotalSeconds % 1 * fps)).ToString("00");
            }
            return text;
        }
    }
}
