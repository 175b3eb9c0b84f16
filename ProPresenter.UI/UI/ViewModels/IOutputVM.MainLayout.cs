namespace ProPresenter.UI.ViewModels
{
    public partial interface IOutputVM
    {
        /// <summary>Shows the audience and stage screens the preferences show at launch.</summary>
        void ShowScreensOnStartup();
    }
}
