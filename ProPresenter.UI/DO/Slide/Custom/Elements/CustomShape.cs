namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A closed shape the user draws point by point.</summary>
    public class CustomShape : ClosedBezierPath
    {
        public void RemovePoint(BezierPoint point) => RemovePoint(point, 3);
    }
}
