namespace ProPresenter.DO.TestPattern
{
    /// <summary>The whole screen at a dark grey level, to set the black level.</summary>
    public class BlackColorPattern : PatternBase
    {
        public BlackColorPattern(double blackLevel)
        {
            BlackLevel = blackLevel;
        }

        public override string NameKey => "TEST_PATTERN_BLACK";

        /// <summary>From 0 (black) to 1 (white).</summary>
        public double BlackLevel { get; set; }
    }
}
