namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A line along points, not closed: it has a stroke and no fill.</summary>
    public class OpenBezierPath : BezierPath
    {
        public override BezierPathType PathType => BezierPathType.Open;

        public void RemovePoint(BezierPoint point) => RemovePoint(point, 2);
    }
}
