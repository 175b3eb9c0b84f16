/*
 * Settings of the outline drawn along a shape: its pattern, colour and thickness. Each is set
 * through ElementPart's Change, like the element's own properties.
 */
using Pro.Common.Utility;

namespace ProPresenter.DO.Slide.Custom.Elements.Strokes
{
    /// <summary>The line drawn along a shape's outline.</summary>
    public class Stroke : ElementPart
    {
        /// <summary>
        /// Left at the enum's default, its first member, so a new stroke is Solid.
        /// </summary>
        private StrokeStyle _style;
        private ColorValue _strokeColor = new ColorValue(255, 255, 255, 255);
        private double _strokeThickness = 1;

        public StrokeStyle Style
        {
            get => _style;
            set => Change(ref _style, value, v => Style = v);
        }

        public ColorValue StrokeColor
        {
            get => _strokeColor;
            set => Change(ref _strokeColor, value, v => StrokeColor = v);
        }

        public double StrokeThickness
        {
            get => _strokeThickness;
            set => Change(ref _strokeThickness, value, v => StrokeThickness = v);
        }
    }
}
