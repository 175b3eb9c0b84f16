namespace ProPresenter.DO.Timer
{
    /// <summary>How a countdown-to-time's end time reads: 12-hour before or after noon, or 24-hour.</summary>
    public enum TimeFormat
    {
        AM,
        PM,
        TwentyFourHour
    }
}
