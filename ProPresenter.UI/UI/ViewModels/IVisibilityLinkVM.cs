/*
 * Visibility link settings bound to the slide that is currently selected.
 */
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.ViewModels
{
    public interface IVisibilityLinkVM
    {
        CustomSlide SelectedSlide { get; set; }
    }
}
