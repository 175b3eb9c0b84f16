/*
 * Declares two ways to place the media actions of dropped items into a holder: in one run as they
 * come, or sorted by the provider's groups.
 */
using ProPresenter.DO;
using ProPresenter.DO.Actions;

namespace ProPresenter.ViewModels
{
    public interface IMediaActionHandler
    {
        void Execute(IMediaActionProvider mediaActionProvider, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedOutside, bool droppedBefore);

        void ExecuteWithGrouping(IMediaActionProvider mediaActionProvider, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedOutside, bool droppedBefore);
    }
}
