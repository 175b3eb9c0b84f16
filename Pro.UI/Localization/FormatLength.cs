namespace Pro.Localization
{
    /// <summary>How long a written date or time is.</summary>
    public enum FormatLength
    {
        None,
        Short,
        Medium,
        Long
    }
}
