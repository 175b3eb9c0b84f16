using System.Windows;
using System.Windows.Media;
using Pro.Common.Mathematics;

namespace ProPresenter.UI.Extensions
{
    public static class VisualExtensions
    {
        /// <summary>The point of the visual, given in its own coordinates, on the screen.</summary>
        public static Vector2<double> PointToScreen(this Visual visual, Vector2<double> point)
        {
            var p = visual.PointToScreen(new Point(point.X, point.Y));
            return new Vector2<double>(p.X, p.Y);
        }
    }
}
