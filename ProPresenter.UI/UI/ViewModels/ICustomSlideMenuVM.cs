using System.Collections.ObjectModel;
using ProPresenter.DO.Arrangements;
using ProPresenter.DO.Cues;

namespace ProPresenter.UI.ViewModels
{
    /// <summary>The context menu of the slides of the presentation view.</summary>
    public partial interface ICustomSlideMenuVM
    {
        ObservableCollection<ArrangedCue> SelectedSlides { get; }
        ArrangedCue SelectedSlide { get; set; }
        ProPresenterCue SelectedCue { get; set; }
        IQuickEditVM QuickEditVM { get; set; }
    }
}
