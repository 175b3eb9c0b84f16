/*
 * Declares what an editor canvas reads and sets on an element: its position, size and rotation,
 * the handles it offers, and whether it is locked, hidden or held to its aspect ratio.
 */
using System.ComponentModel;
using Pro.Common.Mathematics;
using Pro.Editor.Canvas.Transforming;

namespace Pro.Editor
{
    /// <summary>An element an editor canvas shows and lets the user select.</summary>
    public partial interface ICanvasElement : INotifyPropertyChanged
    {
        Vector2<double> Position { get; set; }

        Vector2<double> Size { get; set; }

        Angle<double> Rotation { get; set; }

        bool SupportsRotation { get; }

        CanvasHandles SupportedCanvasHandles { get; }

        bool IsLocked { get; set; }

        bool IsHidden { get; set; }

        bool IsAspectRatioLocked { get; set; }

        bool IsAspectRatioLockForced { get; }
    }
}
