using Pro.Common.Attributes;

namespace ProPresenter.UI.AudioLibrary
{
    /// <summary>What a track of the audio bin does: play over (stop at its end), play through (stay at its end), or play the next track.</summary>
    public enum AudioBehaviorType
    {
        [LocalizationKey("AUDIO_BEHAVIOR_PLAY_OVER_title")]
        PlayOver,
        [LocalizationKey("AUDIO_BEHAVIOR_PLAY_THROUGH_title")]
        PlayThrough,
        [LocalizationKey("AUDIO_BEHAVIOR_PLAY_NEXT_title")]
        PlayNext
    }
}
