namespace ProPresenter.DO.Capture
{
    /// <summary>The audio channels of a capture.</summary>
    public enum StreamAudioChannel
    {
        Channel1,
        Channel2,
        Channel3,
        Channel4,
        Channel5,
        Channel6,
        Channel7,
        Channel8
    }
}
