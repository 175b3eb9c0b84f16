namespace ProPresenter.DO.Slide.Custom.Elements
{
    public static class SlideElementExtensions
    {
        /// <summary>Whether the element holds text.</summary>
        public static bool IsTextElement(this SlideElement element) => element is ClosedBezierPath;
    }
}
