namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>A screen spread over projectors side by side whose neighbouring edges overlap and blend.</summary>
    public class EdgeBlendScreenArrangement : ScreenArrangementBase
    {
        public EdgeBlendScreenArrangement(ScreenTargetType targetType)
        {
            ScreenTargetType = targetType;
            Screens.Add(new Screen());
            Screens.Add(new Screen());
        }

        public override ScreenArrangementType ArrangementType => ScreenArrangementType.EdgeBlend;

        public int BlendWidth { get; set; } = 200;

        public override int Overlap => BlendWidth;
    }
}
