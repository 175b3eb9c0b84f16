using Pro.Common.Utility;
using Pro.Text.Reversibility;

namespace Pro.Text
{
    /// <summary>The band of colour drawn behind each line of a shape's text.</summary>
    public class LineFillMask : ReversibleTextObject
    {
        private bool _isEnabled;
        private ColorValue _color = new ColorValue(255, 0, 0, 0);
        private double _padding;

        public bool IsEnabled { get => _isEnabled; set => Change(ref _isEnabled, value, v => IsEnabled = v); }
        public ColorValue Color { get => _color; set => Change(ref _color, value, v => Color = v); }

        /// <summary>How far the band reaches past the line's ends.</summary>
        public double Padding { get => _padding; set => Change(ref _padding, value, v => Padding = v); }

        public void CopyFrom(LineFillMask other)
        {
            IsEnabled = other.IsEnabled;
            Color = other.Color;
            Padding = other.Padding;
        }
    }
}
