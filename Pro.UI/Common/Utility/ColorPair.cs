using System.Windows.Media;

namespace Pro.Common.Utility
{
    /// <summary>The colour before and after a colour picker's change; OldColor is set while the change is going on.</summary>
    public class ColorPair
    {
        public ColorPair(Color? oldColor, Color? newColor)
        {
            OldColor = oldColor;
            NewColor = newColor;
        }

        public Color? OldColor { get; }

        public Color? NewColor { get; }
    }
}
