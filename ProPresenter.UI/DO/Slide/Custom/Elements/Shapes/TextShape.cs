namespace ProPresenter.DO.Slide.Custom.Elements.Shapes
{
    /// <summary>A text box: a shape made to hold text, whose style can be copied even while it is empty.</summary>
    public class TextShape : ClosedBezierPath
    {
    }
}
