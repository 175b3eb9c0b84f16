using System;
using System.Linq;
using System.Text.Json.Serialization;
using ProPresenter.DO.Slide.Custom.Elements.Strokes;

namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>A shape drawn along its points, with its stroke, shadow and feather.</summary>
    public abstract class BezierPath : SlideElementBase
    {
        private BezierPoint[] _points = Array.Empty<BezierPoint>();
        private Stroke _stroke;
        private Shadow _shadow;
        private Feather _feather;

        protected BezierPath()
        {
            Stroke = new Stroke();
            Shadow = new Shadow();
            Feather = new Feather();
        }

        [JsonIgnore]
        public abstract BezierPathType PathType { get; }

        public BezierPoint[] Points
        {
            get => _points;
            set => Change(ref _points, value ?? Array.Empty<BezierPoint>(), v => Points = v);
        }

        public Stroke Stroke
        {
            get => _stroke;
            set => Change(ref _stroke, Own(value), v => Stroke = v);
        }

        public Shadow Shadow
        {
            get => _shadow;
            set => Change(ref _shadow, Own(value), v => Shadow = v);
        }

        public Feather Feather
        {
            get => _feather;
            set => Change(ref _feather, Own(value), v => Feather = v);
        }

        [JsonIgnore]
        public virtual bool SupportsStroke => true;

        [JsonIgnore]
        public virtual bool SupportsShadow => true;

        /// <summary>Whether the editor centres the shape on the view when it is added.</summary>
        [JsonIgnore]
        public bool AutoPosition { get; set; }

        /// <summary>Removes a point while more than the fewest the path needs are left.</summary>
        protected void RemovePoint(BezierPoint point, int fewest)
        {
            if (Points.Length > fewest && Points.Contains(point))
            {
                Points = Points.Where(p => p != point).ToArray();
            }
        }
    }
}
