/*
 * Abstract base of every slide element kind, holding what the editor canvas needs to place and
 * handle an element: position, size, rotation, and the lock, hide and aspect flags. Each setter
 * hands Change the new value together with a lambda that sets a value back through the same
 * property. The JsonDerivedType attributes make an element serialized as SlideElement carry a type
 * name, so reading it back builds the right concrete class. The virtual capability properties are
 * computed, not saved, and let subclasses turn off rotation, limit the canvas handles or force the
 * aspect lock.
 */
using System;
using System.Text.Json.Serialization;
using Pro.Common.Components.Reversibility;
using Pro.Common.Mathematics;
using Pro.Editor;
using Pro.Editor.Canvas.Transforming;
using ProPresenter.DO.Slide.Custom.Elements.Shapes;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>An element of a slide, placed by its top-left corner.</summary>
    [JsonDerivedType(typeof(RectangleShape), "rectangle")]
    [JsonDerivedType(typeof(RoundedRectangleShape), "roundedRectangle")]
    [JsonDerivedType(typeof(EllipseShape), "ellipse")]
    [JsonDerivedType(typeof(TextShape), "textShape")]
    [JsonDerivedType(typeof(CustomShape), "custom")]
    [JsonDerivedType(typeof(OpenBezierPath), "open")]
    [JsonDerivedType(typeof(ClosedBezierPath), "path")]
    [JsonDerivedType(typeof(TextElement), "text")]
    public abstract class SlideElement : ReversibleObject, ICanvasElement
    {
        private Vector2<double> _size;
        private Vector2<double> _position;

        /// <summary>
        /// Each new instance gets a fresh ID. Because the property is publicly settable, a
        /// deserialized element takes the saved ID instead.
        /// </summary>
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

        private Angle<double> _rotation;
        private bool _isLocked;
        private bool _isHidden;
        private bool _isAspectRatioLocked;

        public Angle<double> Rotation
        {
            get => _rotation;
            set => Change(ref _rotation, value, v => Rotation = v);
        }

        public bool IsLocked
        {
            get => _isLocked;
            set => Change(ref _isLocked, value, v => IsLocked = v);
        }

        public bool IsHidden
        {
            get => _isHidden;
            set => Change(ref _isHidden, value, v => IsHidden = v);
        }

        public bool IsAspectRatioLocked
        {
            get => _isAspectRatioLocked;
            set => Change(ref _isAspectRatioLocked, value, v => IsAspectRatioLocked = v);
        }

        /// <summary>The slide the element is on.</summary>
        [JsonIgnore]
        public CustomSlide Slide { get; internal set; }

        [JsonIgnore]
        public virtual bool SupportsRotation => true;

        [JsonIgnore]
        public virtual CanvasHandles SupportedCanvasHandles => CanvasHandles.All;

        [JsonIgnore]
        public virtual bool IsAspectRatioLockForced => false;
    }
}
