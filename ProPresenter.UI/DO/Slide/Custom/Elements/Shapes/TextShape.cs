namespace ProPresenter.DO.Slide.Custom.Elements.Shapes
{
    /// <summary>A text box: a rectangle whose fill is off.</summary>
    public class TextShape : RectangleShape
    {
        public TextShape()
        {
            Fill.IsEnabled = false;
        }
    }
}
