using Pro.Editor;
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A closed shape of a slide, whose fill can be linked to live content.</summary>
    public class ClosedBezierPath : SlideElement, ICanvasElement
    {
        public ClosedBezierPath()
        {
            FillLink = new FillLink(this);
        }

        /// <summary>What fills the shape instead of its own fill, when linked.</summary>
        public FillLink FillLink { get; }
    }
}
