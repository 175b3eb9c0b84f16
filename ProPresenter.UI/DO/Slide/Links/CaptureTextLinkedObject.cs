using ProPresenter.DO.Timer;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The state of the capture session.</summary>
    public class CaptureTextLinkedObject : LinkedTextObjectBase
    {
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
            copy.TimerFormatData = new TimerFormatData(TimerFormatData.HourFormat, TimerFormatData.MinuteFormat, TimerFormatData.SecondFormat, TimerFormatData.MillisecondFormat);
            return copy;
        }
    }
}
