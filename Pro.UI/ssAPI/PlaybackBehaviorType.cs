namespace Pro.ssAPI
{
    /// <summary>What a media file does when it reaches its end.</summary>
    public enum PlaybackBehaviorType
    {
        Stop,
        Loop,
        LoopOrPause,
        Pause,
        SetMark,
        PlayThru,
        LoopTime,
        Normal = Stop
    }
}
