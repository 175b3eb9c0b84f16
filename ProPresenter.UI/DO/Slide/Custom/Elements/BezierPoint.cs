using Pro.Common.Mathematics;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A point of a path, in parts of the element's size (0 to 1), with its curve's control points.</summary>
    public class BezierPoint
    {
        public BezierPoint()
        {
        }

        public BezierPoint(double x, double y)
        {
            Point = InControl = OutControl = new Vector2<double>(x, y);
        }

        public Vector2<double> Point { get; set; }

        public Vector2<double> InControl { get; set; }

        public Vector2<double> OutControl { get; set; }

        public bool IsCurved => InControl != Point || OutControl != Point;
    }
}
