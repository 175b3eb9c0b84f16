using System.Linq;
using ProPresenter.DO.Slide.Custom.Elements;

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

        /// <summary>The slide's notes, or the text of its elements (those whose name holds the pattern) that show their own text, a line each.</summary>
        public override string GetText()
        {
            var slide = SlideOf(Manager?.LinkedSlide(TargetSourceMode));
            if (TextSourceMode == SlideTextSourceMode.PresentationNotes)
            {
                return slide?.Notes ?? string.Empty;
            }
            var texts = slide?.Elements.OfType<ClosedBezierPath>().Where(p => !p.TextLink.IsEnabled && p.Name.Contains(ElementMatchPattern)).Select(p => p.Text?.AllText);
            return texts == null ? string.Empty : string.Join("\n", texts.Where(t => !string.IsNullOrEmpty(t)));
        }
    }
}
