/*
 * Line patterns a stroke can use; Solid comes first, so it is the default.
 */
namespace ProPresenter.DO.Slide.Custom.Elements.Strokes
{
    public enum StrokeStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot
    }
}
