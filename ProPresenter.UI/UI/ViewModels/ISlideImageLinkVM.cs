/*
 * Slide image link settings that hold the chosen SlideTargetSourceMode.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface ISlideImageLinkVM
    {
        SlideTargetSourceMode SlideTargetSourceMode { get; set; }
    }
}
