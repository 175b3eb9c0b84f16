namespace Pro.Common.FileSystem
{
    /// <summary>How a file operation went.</summary>
    public enum IOResult
    {
        Success,
        Unauthorized
    }
}
