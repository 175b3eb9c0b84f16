namespace ProPresenter.DO.Media
{
    /// <summary>What a foreground video's sound does to the audio bin's track.</summary>
    public enum ForegroundMediaAudioBehavior
    {
        /// <summary>
        /// The zero value, used when nothing else is set.
        /// </summary>
        Mix,
        Pause,
        Stop
    }
}
