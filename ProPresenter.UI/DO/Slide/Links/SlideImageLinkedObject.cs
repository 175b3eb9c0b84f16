namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A fill with the image of a slide (the current one, or what the preview shows).</summary>
    public class SlideImageLinkedObject : LinkedObjectBase, ILinkedFillObject
    {
        private SlideTargetSourceMode _targetSourceMode;

        public SlideImageLinkedObject(SlideTargetSourceMode targetSourceMode = SlideTargetSourceMode.ShowPreview)
        {
            _targetSourceMode = targetSourceMode;
        }

        public override LinkedFillType LinkedFillType => LinkedFillType.SlideImage;

        public SlideTargetSourceMode TargetSourceMode
        {
            get => _targetSourceMode;
            set => Change(ref _targetSourceMode, value, v => TargetSourceMode = v);
        }
    }
}
