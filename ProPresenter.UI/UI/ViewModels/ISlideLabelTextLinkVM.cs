/*
 * Slide label text link settings that hold the TargetSource mode.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface ISlideLabelTextLinkVM
    {
        SlideTargetSourceMode TargetSource { get; set; }
    }
}
