/*
 * Describes a fill in the colour of a slide's label. It holds only which slide to take,
 * TargetClipLabel unless the constructor is given another, and changes to that go through Change.
 */
namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A fill in the colour of the label of the slide on screen.</summary>
    public class SlideLabelColorLinkedObject : LinkedObjectBase, ILinkedFillObject
    {
        public override LinkedFillType LinkedFillType => LinkedFillType.SlideGroupLabelColor;

        private SlideTargetSourceMode _targetSource;

        public SlideLabelColorLinkedObject(SlideTargetSourceMode targetSource = SlideTargetSourceMode.TargetClipLabel)
        {
            _targetSource = targetSource;
        }

        public SlideTargetSourceMode TargetSource
        {
            get => _targetSource;
            set => Change(ref _targetSource, value, v => TargetSource = v);
        }
    }
}
