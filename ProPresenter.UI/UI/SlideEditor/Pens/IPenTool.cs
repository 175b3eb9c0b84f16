using Pro.Common.Mathematics;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.UI.SlideEditor.Pens
{
    /// <summary>A tool that draws a path on the editor canvas, point by point.</summary>
    public interface IPenTool
    {
        /// <summary>The path drawn so far; null before the first point.</summary>
        BezierPath Path { get; }

        /// <summary>Adds a point where the user clicked, in slide units.</summary>
        void AddPoint(Vector2<double> position);

        /// <summary>Ends the drawing: the path joins the slide (one undo step) when it has enough points; the pen starts afresh.</summary>
        BezierPath Complete(CustomSlide slide);
    }
}
