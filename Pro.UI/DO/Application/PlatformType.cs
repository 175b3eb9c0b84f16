namespace Pro.DO.Application
{
    /// <summary>
    /// The operating system a ProPresenter machine runs on.
    /// </summary>
    public enum PlatformType
    {
        Unknown,
        Windows,
        MacOS
    }
}
