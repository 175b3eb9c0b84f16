namespace ProPresenter.DO.Slide.Custom.Elements.Fills
{
    /// <summary>A web page filling a shape.</summary>
    public class HTMLFill : Fill
    {
        public string Url { get; set; }
    }
}
