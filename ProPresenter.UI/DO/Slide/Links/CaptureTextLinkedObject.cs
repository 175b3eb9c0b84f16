/*
 * The capture text link shows the current capture's elapsed time, formatted by TimerFormatData, or
 * its status text. Both are read from the core's CaptureInformation at each GetText call.
 */
using ProPresenter.DO.Timer;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The state of the capture session.</summary>
    public class CaptureTextLinkedObject : LinkedTextObjectBase
    {
        /// <summary>
        /// New links default to SlideCues, which GetText handles the same way as Status.
        /// </summary>
        private CaptureTextType _captureTextType = CaptureTextType.SlideCues;

        public override LinkedTextType LinkedTextType => LinkedTextType.CaptureText;

        public CaptureTextType CaptureTextType
        {
            get => _captureTextType;
            set => Change(ref _captureTextType, value, v => CaptureTextType = v);
        }

        [System.Text.Json.Serialization.JsonInclude]
        public TimerFormatData TimerFormatData { get; private set; } = new TimerFormatData(TimerFormatStyle.Long, TimerFormatStyle.Long, TimerFormatStyle.Long, TimerFormatStyle.Hidden);

        public override ILinkedTextObject Clone()
        {
            var copy = (CaptureTextLinkedObject)base.Clone();
            // The copy gets its own TimerFormatData built from the four styles, not a shared
            // reference.
            copy.TimerFormatData = new TimerFormatData(TimerFormatData.HourFormat, TimerFormatData.MinuteFormat, TimerFormatData.SecondFormat, TimerFormatData.MillisecondFormat);
            return copy;
        }

        /// <summary>The running capture's elapsed time or its status, as the program last showed them.</summary>
        public override string GetText()
        {
            var info = Manager?.ProCore.CaptureInformation;
            // ElapsedTime needs Elapsed to hold a TimeSpan, otherwise the result is empty. Every
            // other type shows Status, or empty when there is no info.
            return CaptureTextType == CaptureTextType.ElapsedTime ? (info?.Elapsed is System.TimeSpan time ? TimerFormatData.FormatTime(time.TotalSeconds) : string.Empty) : info?.Status ?? string.Empty;
        }
    }
}
