/*
 * Exposes a selected custom slide, a build collection and an edit mode, all settable.
 */
using ProPresenter.DO;
using ProPresenter.DO.Slide.Builds;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.ViewModels
{
    public partial interface IBuildInspectorVM
    {
        CustomSlide SelectedSlide { get; set; }
        BuildCollection Builds { get; set; }
        EditMode EditMode { get; set; }
    }
}
