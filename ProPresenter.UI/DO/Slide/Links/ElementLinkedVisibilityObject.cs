using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>True while another element has text.</summary>
    public class ElementLinkedVisibilityObject : LinkedVisibilityObjectBase
    {
        public ElementLinkedVisibilityObject(SlideElementBase element)
        {
            Element = element;
        }

        public SlideElementBase Element { get; }

        public override bool IsTrue() => Element is ClosedBezierPath path && path.Text.AllText.Length > 0;
    }
}
