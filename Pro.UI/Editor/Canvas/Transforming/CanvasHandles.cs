using System;

namespace Pro.Editor.Canvas.Transforming
{
    /// <summary>The handles the canvas shows on an element to resize or turn it.</summary>
    [Flags]
    public enum CanvasHandles
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        Corners = 16,
        Rotation = 32,
        All = Top | Bottom | Left | Right | Corners | Rotation
    }

    public static class CanvasHandlesExtensions
    {
        private const CanvasHandles Width = CanvasHandles.Left | CanvasHandles.Right | CanvasHandles.Corners;
        private const CanvasHandles Height = CanvasHandles.Top | CanvasHandles.Bottom | CanvasHandles.Corners;

        /// <summary>Whether the handles change the height only (a vertical line).</summary>
        public static bool AdjustsHeight(this CanvasHandles handles) => (handles & Width) == 0 && (handles & Height) != 0;

        /// <summary>Whether the handles change the width only (a horizontal line).</summary>
        public static bool AdjustsWidth(this CanvasHandles handles) => (handles & Height) == 0 && (handles & Width) != 0;
    }
}
