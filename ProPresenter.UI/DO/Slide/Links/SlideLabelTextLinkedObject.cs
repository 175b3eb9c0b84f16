/*
 * Supplies the label text of the slide the controller resolves for TargetSource. TargetSource is
 * TargetClipLabel unless the constructor is given another.
 */
namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The label of the slide on screen.</summary>
    public class SlideLabelTextLinkedObject : LinkedTextObjectBase
    {
        private SlideTargetSourceMode _targetSource;

        public SlideLabelTextLinkedObject(SlideTargetSourceMode targetSource = SlideTargetSourceMode.TargetClipLabel)
        {
            _targetSource = targetSource;
        }

        public override LinkedTextType LinkedTextType => LinkedTextType.SlideLabelText;

        public SlideTargetSourceMode TargetSource
        {
            get => _targetSource;
            set => Change(ref _targetSource, value, v => TargetSource = v);
        }

        /// <summary>
        /// No controller, no resolved slide or no label gives the empty string instead of null.
        /// </summary>
        public override string GetText() => Manager?.LinkedSlide(TargetSource)?.Source.Label?.Text ?? string.Empty;
    }
}
