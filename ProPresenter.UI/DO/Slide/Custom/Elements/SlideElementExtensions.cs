namespace ProPresenter.DO.Slide.Custom.Elements
{
    public static class SlideElementExtensions
    {
        /// <summary>Whether the element holds text.</summary>
        public static bool IsTextElement(this SlideElement element) => element is ClosedBezierPath;

        /// <summary>A copy of the style of the element's text.</summary>
        public static TextStyle GetTextStyle(this ClosedBezierPath element) => new TextStyle(element);
    }
}
