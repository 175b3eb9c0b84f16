using Pro.Common.Mathematics;
using ProPresenter.DO.Slide.Custom.Elements.Fills;

namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>Has the core draw the fill's web page at the size.</summary>
        public void DrawWebFill(HTMLFill fill, Vector2<double> size)
        {
            ProCore.DrawWebFill(fill.Url, size.X, size.Y);
        }
    }
}
