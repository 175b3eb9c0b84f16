namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The text or notes of the current or following slide.</summary>
    public class SlideTextLinkedObject : LinkedTextObjectBase
    {
        private SlideTextSourceMode _textSourceMode;
        private bool _preserveNotesFormat;
        private string _elementMatchPattern;

        public SlideTextLinkedObject(SlideTargetSourceMode targetSourceMode, SlideTextSourceMode textSourceMode, bool preserveNotesFormat = false, string elementMatchPattern = "")
        {
            TargetSourceMode = targetSourceMode;
            _textSourceMode = textSourceMode;
            _preserveNotesFormat = preserveNotesFormat;
            _elementMatchPattern = elementMatchPattern ?? string.Empty;
        }

        public override LinkedTextType LinkedTextType =>
            TargetSourceMode == SlideTargetSourceMode.FollowingSlide ? LinkedTextType.SlideTextFollowing : LinkedTextType.SlideText;

        public SlideTargetSourceMode TargetSourceMode { get; }

        public SlideTextSourceMode TextSourceMode
        {
            get => _textSourceMode;
            set => Change(ref _textSourceMode, value, v => TextSourceMode = v);
        }

        public bool PreserveNotesFormat
        {
            get => _preserveNotesFormat;
            set => Change(ref _preserveNotesFormat, value, v => PreserveNotesFormat = v);
        }

        /// <summary>Reads only the elements whose name holds this pattern; empty reads all.</summary>
        public string ElementMatchPattern
        {
            get => _elementMatchPattern;
            set => Change(ref _elementMatchPattern, value ?? string.Empty, v => ElementMatchPattern = v);
        }
    }
}
