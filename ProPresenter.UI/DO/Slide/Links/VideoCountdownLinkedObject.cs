/*
 * Supplies the time of what plays on the core's video layer, formatted by FormatData. Source picks
 * elapsed or remaining time, with remaining as the default. IgnoreLooping is stored but not read
 * by GetText.
 */
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The time left (or gone) in the video on screen.</summary>
    public class VideoCountdownLinkedObject : LinkedTextObjectBase, ICountdownSource, ILoopToggle, ITimerFormattable
    {
        private SourceType _source = SourceType.RemainingTime;
        private bool _ignoreLooping;

        public override LinkedTextType LinkedTextType => LinkedTextType.VideoCountdown;

        public SourceType Source
        {
            get => _source;
            set => Change(ref _source, value, v => Source = v);
        }

        public bool IgnoreLooping
        {
            get => _ignoreLooping;
            set => Change(ref _ignoreLooping, value, v => IgnoreLooping = v);
        }

        [System.Text.Json.Serialization.JsonInclude]
        public TimerLinkFormatData FormatData { get; private set; } = new TimerLinkFormatData();

        /// <summary>
        /// The base copy shares FormatData by reference, so a fresh clone keeps the two links'
        /// formats apart.
        /// </summary>
        public override ILinkedTextObject Clone()
        {
            var copy = (VideoCountdownLinkedObject)base.Clone();
            copy.FormatData = FormatData.Clone();
            return copy;
        }

        public override string GetText()
        {
            var status = Manager?.ProCore.GetTransportStatus(ProLayerIndex.Video);
            // No controller or no transport status gives the empty string. CurrentTime reads
            // TimeElapsed, and any other source reads TimeRemaining.
            return status == null ? string.Empty : FormatData.Format(Source == SourceType.CurrentTime ? status.TimeElapsed : status.TimeRemaining);
        }
    }
}
