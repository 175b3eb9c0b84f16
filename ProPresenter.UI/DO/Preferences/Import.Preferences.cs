/*
 * Holds the Import tab's defaults that ApplyTo reads: layer and scale behaviour for images and
 * videos, an image's duration and next step, and video and audio playback.
 */
using Pro.Common.Time;
using Pro.DO.Triggering;
using Pro.ssAPI;
using ProPresenter.DO.Media;
using ProPresenter.UI.AudioLibrary;

namespace ProPresenter.DO.Preferences
{
    /// <summary>The defaults for imported media (Import tab).</summary>
    public partial class Import
    {
        private ScaleBehavior _foregroundScaleBehavior;
        /// <summary>
        /// Only the two scale behaviours go through SetValue; the other settings are plain
        /// auto-properties.
        /// </summary>
        private ScaleBehavior _backgroundScaleBehavior = ScaleBehavior.Fill;

        public ScaleBehavior ForegroundScaleBehavior { get => _foregroundScaleBehavior; set => SetValue(ref _foregroundScaleBehavior, value, nameof(ForegroundScaleBehavior)); }
        public ScaleBehavior BackgroundScaleBehavior { get => _backgroundScaleBehavior; set => SetValue(ref _backgroundScaleBehavior, value, nameof(BackgroundScaleBehavior)); }
        public ImportLayer ImageLayer { get; set; } = ImportLayer.Background;
        public ImportDurationType ImportDurationType { get; set; }
        public TimeSlice ImageDurationTime { get; set; } = TimeSlice.FromSeconds(10);
        /// <summary>
        /// Whole seconds for a Random duration; when RandomMaxTime is below RandomMinTime, ApplyTo
        /// uses RandomMinTime alone.
        /// </summary>
        public int RandomMinTime { get; set; } = 5;
        public int RandomMaxTime { get; set; } = 15;
        public CompletionTargetType ImageNextBehavior { get; set; }
        public ImportLayer VideoLayer { get; set; } = ImportLayer.Background;
        /// <summary>
        /// The default is Loop, so ApplyTo ignores VideoEndBehavior and VideoNextBehavior until
        /// this is set to Stop.
        /// </summary>
        public PlaybackBehaviorType VideoPlaybackBehavior { get; set; } = PlaybackBehaviorType.Loop;
        public EndBehaviorType VideoEndBehavior { get; set; }
        public CompletionTargetType VideoNextBehavior { get; set; }
        public AudioBehaviorType AudioPlaybackBehavior { get; set; }
    }
}
