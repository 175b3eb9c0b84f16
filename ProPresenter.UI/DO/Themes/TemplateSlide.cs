using System.Text.Json.Serialization;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.DO.Themes
{
    /// <summary>A slide of a theme, that new slides are made from.</summary>
    public class TemplateSlide : CustomSlide
    {
        public string Name { get; set; }

        /// <summary>The template's slide (the template itself).</summary>
        [JsonIgnore]
        public CustomSlide Slide => this;
    }
}
