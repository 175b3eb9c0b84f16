using System;
using System.Collections.Generic;
using System.Linq;
using Pro.Common.Mathematics;
using ProPresenter.DO.Slide.Custom;
using ProPresenter.DO.Slide.Custom.Elements;

namespace ProPresenter.UI.SlideEditor.Pens
{
    /// <summary>Draws an open line: each click adds a point; the path spans the points, which it keeps in parts of its size.</summary>
    public class OpenBezierPathPen : IPenTool
    {
        private readonly List<Vector2<double>> _points = new List<Vector2<double>>();

        /// <summary>Raised with each point: true for the first one, which starts a new path.</summary>
        public event Action<BezierPath, bool> DrawingStarted;

        public BezierPath Path { get; private set; }

        public void AddPoint(Vector2<double> position)
        {
            var isNew = Path == null;
            Path ??= new OpenBezierPath();
            _points.Add(position);
            var min = new Vector2<double>(_points.Min(p => p.X), _points.Min(p => p.Y));
            var size = new Vector2<double>(Math.Max(1, _points.Max(p => p.X) - min.X), Math.Max(1, _points.Max(p => p.Y) - min.Y));
            Path.Position = min;
            Path.Size = size;
            Path.Points = _points.Select(p => new BezierPoint((p.X - min.X) / size.X, (p.Y - min.Y) / size.Y)).ToArray();
            DrawingStarted?.Invoke(Path, isNew);
        }

        public BezierPath Complete(CustomSlide slide)
        {
            var path = Path;
            if (path != null && _points.Count > 1)
            {
                slide.AddElement(path);
            }
            Path = null;
            _points.Clear();
            return path;
        }
    }
}
