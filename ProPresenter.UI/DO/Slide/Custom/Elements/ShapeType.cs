/*
 * Names the preset shapes a slide element can take, the text box included.
 */
namespace ProPresenter.DO.Slide.Custom.Elements
{
    public enum ShapeType
    {
        Rectangle,
        RoundedRectangle,
        Ellipse,
        Text
    }
}
