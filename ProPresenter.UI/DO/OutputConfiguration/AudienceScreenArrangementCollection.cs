/*
 * Screen list for the audience output; AddScreenArrangement tags each screen it adds as Audience.
 */
namespace ProPresenter.DO.OutputConfiguration
{
    public class AudienceScreenArrangementCollection : ScreenArrangementCollectionBase
    {
        public AudienceScreenArrangementCollection()
            : base(ScreenTargetType.Audience)
        {
        }
    }
}
