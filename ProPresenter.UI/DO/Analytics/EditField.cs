namespace ProPresenter.DO.Analytics
{
    /// <summary>What a timer edit changed.</summary>
    public enum EditField
    {
        Name,
        Overrun,
        Time,
        Type
    }
}
