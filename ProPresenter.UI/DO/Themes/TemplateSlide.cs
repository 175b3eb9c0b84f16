using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.DO.Themes
{
    /// <summary>A slide of a theme, that new slides are made from.</summary>
    public class TemplateSlide : CustomSlide
    {
        public string Name { get; set; }
    }
}
