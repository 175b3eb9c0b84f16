/*
 * The auto-advance countdown text, read from the active slide's GotoNext setting and the time the
 * manager showed the slide. Depending on AutoAdvanceSource, it shows either the time elapsed or
 * the time left, formatted by TimerFormatData.
 */
using System;
using Pro.Common.Time;
using ProPresenter.DO.Timer;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The time left before the slide advances by itself.</summary>
    public class AutoAdvanceLinkedObject : LinkedTextObjectBase
    {
        private SourceType _autoAdvanceSource = SourceType.RemainingTime;

        public override LinkedTextType LinkedTextType => LinkedTextType.AutoAdvanceCountdown;

        public SourceType AutoAdvanceSource
        {
            get => _autoAdvanceSource;
            set => Change(ref _autoAdvanceSource, value, v => AutoAdvanceSource = v);
        }

        [System.Text.Json.Serialization.JsonInclude]
        public TimerFormatData TimerFormatData { get; private set; } = new TimerFormatData(TimerFormatStyle.Long, TimerFormatStyle.Long, TimerFormatStyle.Long, TimerFormatStyle.Hidden);

        public override ILinkedTextObject Clone()
        {
            var copy = (AutoAdvanceLinkedObject)base.Clone();
            // A new TimerFormatData built from the same four styles, so the copy and the original
            // don't share one instance.
            copy.TimerFormatData = new TimerFormatData(TimerFormatData.HourFormat, TimerFormatData.MinuteFormat, TimerFormatData.SecondFormat, TimerFormatData.MillisecondFormat);
            return copy;
        }

        /// <summary>The time since the slide went out, or left before it advances; empty when it doesn't advance.</summary>
        public override string GetText()
        {
            var next = Manager?.ActiveSlide?.Source.GotoNext;
            if (next == null)
            {
                return string.Empty;
            }
            // Only reached with next set, so Manager is not null here.
            var elapsed = (Clock.Now() - Manager.SlideShownAt).TotalSeconds;
            // The time left is clamped at zero. With GotoNext at 10 s, a slide shown 3.5 s ago
            // gives 6.5; one shown 12 s ago gives 0.
            return TimerFormatData.FormatTime(AutoAdvanceSource == SourceType.CurrentTime ? elapsed : Math.Max(0.0, next.Time.TotalSeconds - elapsed));
        }
    }
}
