namespace Pro.DO.Audio
{
    /// <summary>A channel of a media file's sound.</summary>
    public enum MediaChannel
    {
        Left,
        Right,
        Center,
        LowFrequency,
        SurroundLeft,
        SurroundRight
    }
}
