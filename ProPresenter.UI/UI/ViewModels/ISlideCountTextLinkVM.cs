/*
 * Text link settings that choose which SlideCountType the linked text shows.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface ISlideCountTextLinkVM
    {
        SlideCountType SlideCountType { get; set; }
    }
}
