using System.Text.Json.Serialization;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A named element of a slide, that other settings (the Bible's translations) point to.</summary>
    [JsonDerivedType(typeof(ClosedBezierPath), "path")]
    public abstract class SlideElementBase : SlideElement
    {
        private string _name = string.Empty;

        public string Name
        {
            get => _name;
            set => Change(ref _name, value ?? string.Empty, v => Name = v);
        }
    }
}
