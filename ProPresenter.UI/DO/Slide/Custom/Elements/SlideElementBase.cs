using System.Text.Json.Serialization;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A named element of a slide, that other settings (the Bible's translations) point to.</summary>
    [JsonDerivedType(typeof(ClosedBezierPath), "path")]
    public abstract class SlideElementBase : SlideElement, Pro.Common.Components.ICloneable<SlideElementBase>
    {
        private string _name = string.Empty;

        public string Name
        {
            get => _name;
            set => Change(ref _name, value ?? string.Empty, v => Name = v);
        }

        /// <summary>A copy of the element with a new ID, as a saved document would read it back.</summary>
        public SlideElementBase Clone()
        {
            var copy = (SlideElementBase)System.Text.Json.JsonSerializer.Deserialize<SlideElement>(System.Text.Json.JsonSerializer.Serialize<SlideElement>(this));
            copy.ID = System.Guid.NewGuid();
            if (this is ClosedBezierPath path && copy is ClosedBezierPath pathCopy)
            {
                pathCopy.FillLink.LinkedObject = path.FillLink.LinkedObject;
                pathCopy.TextLink.LinkedObject = path.TextLink.LinkedObject;
            }
            return copy;
        }
    }
}
