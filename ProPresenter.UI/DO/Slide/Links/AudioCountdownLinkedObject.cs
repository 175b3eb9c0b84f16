/*
 * The audio countdown text: the time left on the media audio layer's transport, written through
 * FormatData. GetText asks the core for that status on every call and returns empty when there is
 * no manager or no status.
 */
using ProPresenterCore.ProCore.Interop;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The time left in the audio playing.</summary>
    public class AudioCountdownLinkedObject : LinkedTextObjectBase, ILoopToggle, ITimerFormattable
    {
        private bool _ignoreLooping;

        public override LinkedTextType LinkedTextType => LinkedTextType.AudioCountdown;

        public bool IgnoreLooping
        {
            get => _ignoreLooping;
            set => Change(ref _ignoreLooping, value, v => IgnoreLooping = v);
        }

        [System.Text.Json.Serialization.JsonInclude]
        public TimerLinkFormatData FormatData { get; private set; } = new TimerLinkFormatData();

        public override ILinkedTextObject Clone()
        {
            var copy = (AudioCountdownLinkedObject)base.Clone();
            // The copy gets FormatData.Clone()'s result in place of whatever base.Clone left
            // there.
            copy.FormatData = FormatData.Clone();
            return copy;
        }

        public override string GetText()
        {
            var status = Manager?.ProCore.GetTransportStatus(ProLayerIndex.MediaAudio);
            return status == null ? string.Empty : FormatData.Format(status.TimeRemaining);
        }
    }
}
