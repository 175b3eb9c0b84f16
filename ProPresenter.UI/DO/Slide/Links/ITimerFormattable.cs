namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A link that writes a time in a format of its own.</summary>
    public interface ITimerFormattable
    {
        TimerLinkFormatData FormatData { get; }
    }
}
