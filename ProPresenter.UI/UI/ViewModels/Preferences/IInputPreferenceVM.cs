namespace ProPresenter.UI.ViewModels.Preferences
{
    /// <summary>The Input tab: the live-video and audio inputs.</summary>
    public partial interface IInputPreferenceVM
    {
        bool IsInputTabActive { get; set; }
    }
}
