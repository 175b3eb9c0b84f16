/*
 * Exposes the selected custom slide and the edit mode for a fill link.
 */
using ProPresenter.DO;
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.ViewModels
{
    public interface IFillLinkVM
    {
        CustomSlide SelectedSlide { get; set; }

        EditMode EditMode { get; set; }
    }
}
