namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The number of the slide on screen, counted as its type says.</summary>
    public class SlideCountTextLinkedObject : LinkedTextObjectBase
    {
        private SlideCountType _slideCountType;

        public SlideCountTextLinkedObject(SlideCountType slideCountType = SlideCountType.WorshipSlide)
        {
            _slideCountType = slideCountType;
        }

        public override LinkedTextType LinkedTextType => LinkedTextType.SlideCountText;

        public SlideCountType SlideCountType
        {
            get => _slideCountType;
            set => Change(ref _slideCountType, value, v => SlideCountType = v);
        }
    }
}
