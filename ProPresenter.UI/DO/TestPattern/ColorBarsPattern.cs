namespace ProPresenter.DO.TestPattern
{
    /// <summary>The seven colour bars, to set colour and brightness.</summary>
    public class ColorBarsPattern : PatternBase
    {
        public override string NameKey => "TEST_PATTERN_COLOR_BARS";
    }
}
