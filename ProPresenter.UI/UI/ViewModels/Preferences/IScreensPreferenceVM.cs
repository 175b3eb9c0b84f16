namespace ProPresenter.UI.ViewModels.Preferences
{
    public partial interface IScreensPreferenceVM
    {
        /// <summary>Set while the Screens tab shows: the clock sources are refreshed then.</summary>
        bool IsTabActive { get; set; }
    }
}
