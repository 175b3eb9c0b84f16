namespace ProPresenter.Controller
{
    public partial class CoreManager
    {
        /// <summary>Shows the audience screens, as the Screens menu does: flashing them as they come up.</summary>
        public void ShowAudienceScreens() => ShowAudienceScreens(true);

        /// <summary>Shows the stage screens, as the Screens menu does: flashing them as they come up.</summary>
        public void ShowStageScreens() => ShowStageScreens(true);
    }
}
