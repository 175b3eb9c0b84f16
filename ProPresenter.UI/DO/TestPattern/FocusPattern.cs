namespace ProPresenter.DO.TestPattern
{
    /// <summary>Fine rings and spokes, to focus a projector.</summary>
    public class FocusPattern : PatternBase
    {
        public override string NameKey => "TEST_PATTERN_FOCUS";
    }
}
