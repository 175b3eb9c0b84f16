/*
 * Supplies the stage message the core holds now, and stores whether and in which colour it
 * flashes. FlashColor converts to and from the stored ColorValue for WPF callers and is left out
 * of saved JSON.
 */
using Pro.Common.Utility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The stage message being shown.</summary>
    public class StageMessageLinkedObject : LinkedTextObjectBase
    {
        private bool _shouldFlash;
        private ColorValue _flashColorValue = new ColorValue(255, 0, 128, 0);

        public override LinkedTextType LinkedTextType => LinkedTextType.StageMessageText;

        public bool ShouldFlash
        {
            get => _shouldFlash;
            set => Change(ref _shouldFlash, value, v => ShouldFlash = v);
        }

        public ColorValue FlashColorValue
        {
            get => _flashColorValue;
            set => Change(ref _flashColorValue, value, v => FlashColorValue = v);
        }

        /// <summary>The flash colour as WPF takes it (the value is kept WPF-free).</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public System.Windows.Media.Color FlashColor
        {
            // Both directions rely on conversions between ColorValue and Color. The setter goes
            // through FlashColorValue, so its change handling applies.
            get => FlashColorValue;
            set => FlashColorValue = value;
        }

        public override string GetText() => Manager?.ProCore.StageMessage ?? string.Empty;
    }
}
