using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>The text of another element of the slide.</summary>
    public class ElementTextLinkedObject : LinkedTextObjectBase
    {
        private ClosedBezierPath _element;

        public override LinkedTextType LinkedTextType => LinkedTextType.ElementText;

        public ClosedBezierPath Element
        {
            get => _element;
            set => Change(ref _element, value, v => Element = v);
        }

        public string GetText() => Element?.TextLink.IsEnabled == true ? string.Empty : Element?.Text?.AllText ?? string.Empty;
    }
}
