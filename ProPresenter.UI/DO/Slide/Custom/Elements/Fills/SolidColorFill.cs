/*
 * Fill of one colour; Color goes through Change like every other fill setting.
 */
using Pro.Common.Utility;

namespace ProPresenter.DO.Slide.Custom.Elements.Fills
{
    public class SolidColorFill : Fill
    {
        private ColorValue _color = new ColorValue(255, 255, 255, 255);

        public override FillType Type => FillType.Solid;

        public ColorValue Color
        {
            get => _color;
            set => Change(ref _color, value, v => Color = v);
        }
    }
}
