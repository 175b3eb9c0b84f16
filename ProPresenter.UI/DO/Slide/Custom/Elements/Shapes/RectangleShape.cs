/*
 * A closed path through the unit square's four corners, taken in order around its edge.
 */
namespace ProPresenter.DO.Slide.Custom.Elements.Shapes
{
    public class RectangleShape : ClosedBezierPath
    {
        public RectangleShape()
        {
            Points = new[] { new BezierPoint(0, 0), new BezierPoint(1, 0), new BezierPoint(1, 1), new BezierPoint(0, 1) };
        }
    }
}
