/*
 * Exposes which group source a group name text link uses.
 */
using ProPresenter.DO.Slide.Links;

namespace ProPresenter.UI.ViewModels
{
    public interface IGroupNameTextLinkVM
    {
        GroupSourceType GroupSource { get; set; }
    }
}
