namespace ProPresenter.DO.TestPattern
{
    /// <summary>Steps from black to white, to set contrast.</summary>
    public class GrayScalePattern : PatternBase
    {
        public override string NameKey => "TEST_PATTERN_GRAY_SCALE";
    }
}
