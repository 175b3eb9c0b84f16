/*
 * Path kinds; each Bezier name is an alias with Open's or Closed's value.
 */
namespace ProPresenter.DO.Slide.Custom.Elements
{
    public enum BezierPathType
    {
        Open,
        OpenBezier = Open,
        Closed,
        ClosedBezier = Closed
    }
}
