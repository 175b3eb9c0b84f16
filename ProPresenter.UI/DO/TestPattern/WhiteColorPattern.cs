namespace ProPresenter.DO.TestPattern
{
    /// <summary>The whole screen at a light grey level, to set the white level.</summary>
    public class WhiteColorPattern : PatternBase
    {
        public WhiteColorPattern(double whiteLevel)
        {
            WhiteLevel = whiteLevel;
        }

        public override string NameKey => "TEST_PATTERN_WHITE";

        /// <summary>From 0 (black) to 1 (white).</summary>
        public double WhiteLevel { get; set; }
    }
}
