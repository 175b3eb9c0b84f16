using System.Windows.Media;

namespace Pro.Common.Utility
{
    /// <summary>A colour as documents keep it; converts to and from the colour of the views.</summary>
    public readonly record struct ColorValue(byte A, byte R, byte G, byte B)
    {
        public static implicit operator Color(ColorValue c) => Color.FromArgb(c.A, c.R, c.G, c.B);

        public static implicit operator ColorValue(Color c) => new ColorValue(c.A, c.R, c.G, c.B);
    }
}
