using System.Text.Json.Serialization;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.DO.Themes
{
    /// <summary>A slide of a theme, that new slides are made from.</summary>
    public class TemplateSlide : CustomSlide
    {
        private string _name;

        public string Name
        {
            get => _name;
            set => Change(ref _name, value, v => Name = v);
        }

        /// <summary>The template's slide (the template itself).</summary>
        [JsonIgnore]
        public CustomSlide Slide => this;
    }
}
