namespace ProPresenter.DO.Slide.Custom.Elements.Shapes
{
    public class EllipseShape : ClosedBezierPath
    {
        public EllipseShape()
        {
            // four points with their control points on the bounding box: a circle of the element's size
            const double k = 0.5 * 0.5523;
            Points = new[]
            {
                new BezierPoint { Point = new(0.5, 0), InControl = new(0.5 - k, 0), OutControl = new(0.5 + k, 0) },
                new BezierPoint { Point = new(1, 0.5), InControl = new(1, 0.5 - k), OutControl = new(1, 0.5 + k) },
                new BezierPoint { Point = new(0.5, 1), InControl = new(0.5 + k, 1), OutControl = new(0.5 - k, 1) },
                new BezierPoint { Point = new(0, 0.5), InControl = new(0, 0.5 + k), OutControl = new(0, 0.5 - k) }
            };
        }
    }
}
