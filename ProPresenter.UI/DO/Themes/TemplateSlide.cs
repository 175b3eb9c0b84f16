using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.DO.Themes
{
    /// <summary>A slide of a theme, that new slides are made from.</summary>
    public class TemplateSlide : CustomSlide, Pro.Common.Components.ICloneable<TemplateSlide>
    {
        private string _name;

        public TemplateSlide()
        {
        }

        /// <summary>A template made from a copy of the slide (a blank one when null); with an ID of its own when newID.</summary>
        public TemplateSlide(CustomSlide slide, bool newID)
        {
            if (slide != null)
            {
                var copy = JsonSerializer.Deserialize<TemplateSlide>(JsonSerializer.Serialize(slide, slide.GetType()));
                ID = copy.ID;
                Name = copy.Name;
                Size = copy.Size;
                UseBackgroundColor = copy.UseBackgroundColor;
                BackgroundColor = copy.BackgroundColor;
                SelectedTransition = copy.SelectedTransition;
                ChordChart = copy.ChordChart;
                Elements = copy.Elements;
            }
            if (newID)
            {
                ID = Guid.NewGuid();
            }
        }

        public string Name
        {
            get => _name;
            set => Change(ref _name, value, v => Name = v);
        }

        /// <summary>The template's slide (the template itself).</summary>
        [JsonIgnore]
        public CustomSlide Slide => this;

        /// <summary>A copy with an ID of its own, in no theme yet.</summary>
        public TemplateSlide Clone() => new TemplateSlide(this, true);
    }
}
