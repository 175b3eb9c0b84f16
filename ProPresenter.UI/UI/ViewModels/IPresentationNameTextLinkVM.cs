/*
 * Declares the settable SourceType of a presentation name text link.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface IPresentationNameTextLinkVM
    {
        SourceType SourceType { get; set; }
    }
}
