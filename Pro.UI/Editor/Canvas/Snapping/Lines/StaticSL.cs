using Pro.Common.Components;

namespace Pro.Editor.Canvas.Snapping.Lines
{
    /// <summary>A guide the user places on a slide: a horizontal or vertical line that elements snap to.</summary>
    public class StaticSL : ICloneable<StaticSL>
    {
        public bool IsHorizontal { get; set; }

        /// <summary>Where the line lies across the slide, in slide units.</summary>
        public double Offset { get; set; }

        public StaticSL Clone() => new StaticSL { IsHorizontal = IsHorizontal, Offset = Offset };
    }
}
