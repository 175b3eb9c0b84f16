/*
 * Starts a side-by-side screen with two empty parts for the given output. Overlap stays zero, so
 * TotalSize is the plain sum of device widths.
 */
namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>A screen spread over several devices side by side.</summary>
    public class CombinedScreenArrangement : ScreenArrangementBase
    {
        public CombinedScreenArrangement(ScreenTargetType targetType)
        {
            ScreenTargetType = targetType;
            Screens.Add(new Screen());
            Screens.Add(new Screen());
        }

        public override ScreenArrangementType ArrangementType => ScreenArrangementType.Combined;
    }
}
