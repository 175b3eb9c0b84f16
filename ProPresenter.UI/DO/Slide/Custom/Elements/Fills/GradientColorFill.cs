/*
 * Gradient fill made of two colours and an angle. Each setter goes through ElementPart's Change,
 * so an edit lands on the owning element's undo stack.
 */
using Pro.Common.Utility;

namespace ProPresenter.DO.Slide.Custom.Elements.Fills
{
    /// <summary>A linear blend from one colour to another, at an angle.</summary>
    public class GradientColorFill : Fill
    {
        private ColorValue _startColor = new ColorValue(255, 255, 255, 255);
        private ColorValue _endColor = new ColorValue(255, 0, 0, 0);
        private double _angle;

        public override FillType Type => FillType.Gradient;

        public ColorValue StartColor
        {
            get => _startColor;
            set => Change(ref _startColor, value, v => StartColor = v);
        }

        public ColorValue EndColor
        {
            get => _endColor;
            set => Change(ref _endColor, value, v => EndColor = v);
        }

        /// <summary>The blend's direction in degrees.</summary>
        public double Angle
        {
            get => _angle;
            set => Change(ref _angle, value, v => Angle = v);
        }

        /// <summary>
        /// Swaps through the two setters, so the swap counts as two separate changes.
        /// </summary>
        public void SwapGradientColors() => (StartColor, EndColor) = (EndColor, StartColor);

        /// <summary>
        /// The copy is made by a JSON round trip, and because Owner is not serialized, the copy has
        /// no owner until it is assigned to an element.
        /// </summary>
        public GradientColorFill Clone() => CloneAs<GradientColorFill>();
    }
}
