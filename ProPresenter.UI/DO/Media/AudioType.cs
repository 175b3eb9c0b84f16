namespace ProPresenter.DO.Media
{
    /// <summary>What an audio track is: the bin's one playing track, or a sound effect that plays over it.</summary>
    public enum AudioType
    {
        /// <summary>
        /// The zero value, so a new AudioMedia starts as the bin's track.
        /// </summary>
        Audio,
        SoundEffect
    }
}
