/*
 * Lets a format be built with all four styles at once; the millisecond style is kept alongside the
 * hour, minute and second ones.
 */
namespace ProPresenter.DO.Timer
{
    public partial class TimerFormatData
    {
        public TimerFormatData(TimerFormatStyle hourFormat, TimerFormatStyle minuteFormat, TimerFormatStyle secondFormat, TimerFormatStyle millisecondFormat)
        {
            HourFormat = hourFormat;
            MinuteFormat = minuteFormat;
            SecondFormat = secondFormat;
            MillisecondFormat = millisecondFormat;
        }

        public TimerFormatStyle MillisecondFormat { get; set; }
    }
}
