/*
 * Each setting is a property over a private field, and writes go through SetValue with the
 * property's name.
 */
using ProPresenter.DO.Media;

namespace ProPresenter.DO.Preferences
{
    /// <summary>The Advanced and Screens tabs' settings.</summary>
    public partial class Advanced
    {
        private bool _showScreenStats;
        private bool _ignoreBackgroundColors;
        private bool _disableBlackmagicGroups;
        private bool _suppressVideoStart;
        private ForegroundMediaAudioBehavior _presentationForegroundMediaAudioBehavior;
        private ForegroundMediaAudioBehavior _announcementForegroundMediaAudioBehavior;
        private bool _enableSearchRoots;
        /// <summary>
        /// NDI local sources are shown by default. The other flags start false, and the two audio
        /// behaviors start at their enum's zero value.
        /// </summary>
        private bool _ndiShowLocalSources = true;
        /// <summary>
        /// The NDI input group and extra IP strings start empty, not null.
        /// </summary>
        private string _ndiInputGroups = string.Empty;
        private string _ndiExtraIPs = string.Empty;

        public bool ShowScreenStats { get => _showScreenStats; set => SetValue(ref _showScreenStats, value, nameof(ShowScreenStats)); }
        public bool IgnoreBackgroundColors { get => _ignoreBackgroundColors; set => SetValue(ref _ignoreBackgroundColors, value, nameof(IgnoreBackgroundColors)); }
        public bool DisableBlackmagicGroups { get => _disableBlackmagicGroups; set => SetValue(ref _disableBlackmagicGroups, value, nameof(DisableBlackmagicGroups)); }
        public bool SuppressVideoStart { get => _suppressVideoStart; set => SetValue(ref _suppressVideoStart, value, nameof(SuppressVideoStart)); }
        public ForegroundMediaAudioBehavior PresentationForegroundMediaAudioBehavior { get => _presentationForegroundMediaAudioBehavior; set => SetValue(ref _presentationForegroundMediaAudioBehavior, value, nameof(PresentationForegroundMediaAudioBehavior)); }
        public ForegroundMediaAudioBehavior AnnouncementForegroundMediaAudioBehavior { get => _announcementForegroundMediaAudioBehavior; set => SetValue(ref _announcementForegroundMediaAudioBehavior, value, nameof(AnnouncementForegroundMediaAudioBehavior)); }
        public bool EnableSearchRoots { get => _enableSearchRoots; set => SetValue(ref _enableSearchRoots, value, nameof(EnableSearchRoots)); }
        /// <summary>
        /// SearchRoots is a plain property, so replacing the whole collection raises no change
        /// notification, unlike the other settings.
        /// </summary>
        public SearchRootCollection SearchRoots { get; set; } = new SearchRootCollection();
        public bool NDIShowLocalSources { get => _ndiShowLocalSources; set => SetValue(ref _ndiShowLocalSources, value, nameof(NDIShowLocalSources)); }
        public string NDIInputGroups { get => _ndiInputGroups; set => SetValue(ref _ndiInputGroups, value, nameof(NDIInputGroups)); }
        public string NDIExtraIPs { get => _ndiExtraIPs; set => SetValue(ref _ndiExtraIPs, value, nameof(NDIExtraIPs)); }
    }
}
