using Pro.Common.Attributes;

namespace ProPresenter.DO.Media
{
    /// <summary>The orders an audio playlist can be sorted in.</summary>
    public enum AudioSortType
    {
        [LocalizationKey("AUDIO_SORT_MANUAL_title")]
        Manual,
        [LocalizationKey("AUDIO_SORT_NAME_title")]
        Name,
        [LocalizationKey("AUDIO_SORT_DURATION_title")]
        Duration
    }
}
