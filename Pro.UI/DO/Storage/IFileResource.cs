namespace Pro.DO.Storage
{
    /// <summary>Something kept in a file.</summary>
    public interface IFileResource
    {
        string Path { get; }
    }
}
