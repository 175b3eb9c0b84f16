/*
 * Exposes the selected custom slide for an element fill link.
 */
using ProPresenter.DO.Slide.Custom;

namespace ProPresenter.UI.ViewModels
{
    public interface IElementFillLinkVM
    {
        CustomSlide SelectedSlide { get; set; }
    }
}
