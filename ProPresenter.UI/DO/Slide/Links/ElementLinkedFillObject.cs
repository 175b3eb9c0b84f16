using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>A fill that shows another element's fill.</summary>
    public class ElementLinkedFillObject : LinkedObjectBase, ILinkedFillObject
    {
        private ClosedBezierPath _element;

        public ElementLinkedFillObject(ClosedBezierPath element = null)
        {
            _element = element;
        }

        public override LinkedFillType LinkedFillType => LinkedFillType.Element;

        public ClosedBezierPath Element
        {
            get => _element;
            set => Change(ref _element, value, v => Element = v);
        }
    }
}
