using System;
using System.Text.Json.Serialization;
using Pro.Common.Components.Reversibility;
using Pro.Common.Mathematics;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>An element of a slide, placed by its top-left corner.</summary>
    [JsonDerivedType(typeof(RectangleShape), "rectangle")]
    [JsonDerivedType(typeof(ClosedBezierPath), "path")]
    [JsonDerivedType(typeof(TextElement), "text")]
    [JsonDerivedType(typeof(TextShape), "textshape")]
    public abstract class SlideElement : ReversibleObject
    {
        private Vector2<double> _size;
        private Vector2<double> _position;

        public Guid ID { get; set; } = Guid.NewGuid();

        public Vector2<double> Size
        {
            get => _size;
            set => Change(ref _size, value, v => Size = v);
        }

        public Vector2<double> Position
        {
            get => _position;
            set => Change(ref _position, value, v => Position = v);
        }
    }
}
