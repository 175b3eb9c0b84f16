namespace ProPresenter.DO.Timer
{
    /// <summary>How one part (hours, minutes, seconds) of a time is written.</summary>
    public enum TimerFormatStyle
    {
        /// <summary>Two digits at least ("05").</summary>
        Long,
        /// <summary>No padding ("5").</summary>
        Short,
        /// <summary>Left out.</summary>
        Hidden,
        Hours = Hidden,
        MinutesHoursOnly = Short,
        SecondsMinutesHoursOnly = Long,
        DisplayAll = Long,
        Clock24 = Long,
        Clock60 = Long,
        None = Hidden,
        LongPadded = Long,
        Padded = Long,
        Omitted = Hidden,
        DoubleDigit = Long
    }
}
