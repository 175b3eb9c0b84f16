namespace ProPresenter.DO
{
    /// <summary>
    /// The program's documents, each loaded from its file under <see cref="CommonPaths"/> on first use.
    /// Each area adds its documents in a part of its own (DataVault.&lt;Area&gt;.cs).
    /// </summary>
    public static partial class DataVault
    {
    }
}
