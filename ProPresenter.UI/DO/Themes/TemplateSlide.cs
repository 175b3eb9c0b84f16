using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.DO.Themes
{
    /// <summary>A slide of a theme, that new slides are made from.</summary>
    public class TemplateSlide : CustomSlide
    {
        public string Name { get; set; }

        /// <summary>The slide the template makes new slides from.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public TemplateSlide Slide => this;
    }
}
