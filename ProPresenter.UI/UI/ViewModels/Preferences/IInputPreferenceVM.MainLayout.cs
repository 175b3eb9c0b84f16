using ProPresenter.DO.LiveVideo;

namespace ProPresenter.UI.ViewModels.Preferences
{
    public partial interface IInputPreferenceVM
    {
        /// <summary>The video input the tab shows selected.</summary>
        LiveVideoInput SelectedVideoInput { get; set; }
    }
}
