/*
 * Exposes which group source a group colour fill link uses.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface IGroupColorFillLinkVM
    {
        GroupSourceType GroupSource { get; set; }
    }
}
