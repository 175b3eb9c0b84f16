/*
 * Screen list for the stage output; AddScreenArrangement tags each screen it adds as Stage.
 */
namespace ProPresenter.DO.OutputConfiguration
{
    public class StageScreenArrangementCollection : ScreenArrangementCollectionBase
    {
        public StageScreenArrangementCollection()
            : base(ScreenTargetType.Stage)
        {
        }
    }
}
