/*
 * The shadow settings of a path, as an ElementPart. IsEnabled starts false here, so the Shadow
 * that every BezierPath creates does not show until it is turned on. Type picks between a drop
 * shadow and a glow. Each setter goes through Change, so edits land on the owning element's undo
 * stack.
 */
using Pro.Common.Utility;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>The shadow a shape casts: a drop shadow falls at an angle, a glow all round.</summary>
    public class Shadow : ElementPart
    {
        private ShadowType _type;
        private ColorValue _color = new ColorValue(255, 0, 0, 0);
        private double _angle = 315;
        private double _offset = 5;
        private double _radius = 5;
        private double _opacity = 0.75;

        public ShadowType Type
        {
            get => _type;
            set => Change(ref _type, value, v => Type = v);
        }

        public ColorValue Color
        {
            get => _color;
            set => Change(ref _color, value, v => Color = v);
        }

        public double Angle
        {
            get => _angle;
            set => Change(ref _angle, value, v => Angle = v);
        }

        public double Offset
        {
            get => _offset;
            set => Change(ref _offset, value, v => Offset = v);
        }

        public double Radius
        {
            get => _radius;
            set => Change(ref _radius, value, v => Radius = v);
        }

        public double Opacity
        {
            get => _opacity;
            set => Change(ref _opacity, value, v => Opacity = v);
        }
    }
}
