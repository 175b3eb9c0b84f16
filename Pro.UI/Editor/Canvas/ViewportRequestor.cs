using Pro.Common.Components;
using Pro.Common.Mathematics;

namespace Pro.Editor.Canvas
{
    /// <summary>The part of the slide the editor canvas shows; the canvas keeps it up to date, new elements are centred in it.</summary>
    public class ViewportRequestor : NotifyPropertyChangedBase
    {
        private CanvasViewport _viewport;

        public CanvasViewport Viewport
        {
            get => _viewport;
            set => SetValue(ref _viewport, value, nameof(Viewport));
        }
    }

    /// <summary>A visible area of the canvas, in slide coordinates.</summary>
    public readonly record struct CanvasViewport(Vector2<double> Position, Vector2<double> Size)
    {
        public Vector2<double> Center => Position + Size * 0.5;
    }
}
