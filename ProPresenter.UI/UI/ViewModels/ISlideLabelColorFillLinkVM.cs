/*
 * Slide label color fill link settings that hold the TargetSource mode.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface ISlideLabelColorFillLinkVM
    {
        SlideTargetSourceMode TargetSource { get; set; }
    }
}
