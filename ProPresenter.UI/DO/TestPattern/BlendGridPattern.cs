namespace ProPresenter.DO.TestPattern
{
    /// <summary>A grid with centre lines and a centre circle, to line up edge-blended projectors.</summary>
    public class BlendGridPattern : PatternBase
    {
        public BlendGridPattern(bool centerCircleOn, bool centerLinesOn, bool gridOn, double gridSize, bool invertColors)
        {
            CenterCircleOn = centerCircleOn;
            CenterLinesOn = centerLinesOn;
            GridOn = gridOn;
            GridSize = gridSize;
            InvertColors = invertColors;
        }

        public override string NameKey => "TEST_PATTERN_BLEND_GRID";

        public bool CenterCircleOn { get; set; }

        public bool CenterLinesOn { get; set; }

        public bool GridOn { get; set; }

        /// <summary>A grid cell's size as a share of the width.</summary>
        public double GridSize { get; set; }

        /// <summary>White lines on black when off, black lines on white when on.</summary>
        public bool InvertColors { get; set; }
    }
}
