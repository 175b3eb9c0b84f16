namespace Pro.DO.Audio
{
    /// <summary>The program's audio buses.</summary>
    public enum Bus
    {
        Master,
        Bus1,
        Bus2,
        Bus3,
        Bus4
    }
}
