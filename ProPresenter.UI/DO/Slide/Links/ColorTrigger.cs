using Pro.Common.Components;
using Pro.Common.Utility;

namespace ProPresenter.DO.Slide.Links
{
    /// <summary>Turns a time link's text to a colour once the time is at or below a number of seconds.</summary>
    public class ColorTrigger : NotifyPropertyChangedBase, ICloneable<ColorTrigger>
    {
        private double _time;
        private ColorValue _color = new ColorValue(255, 255, 0, 0);

        public double Time
        {
            get => _time;
            set => SetValue(nameof(Time), ref _time, value);
        }

        public ColorValue Color
        {
            get => _color;
            set => SetValue(nameof(Color), ref _color, value);
        }

        public ColorTrigger Clone() => new ColorTrigger { _time = _time, _color = _color };
    }
}
