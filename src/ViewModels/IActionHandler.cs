/*
 * Declares the single operation that places dropped actions into a holder; it returns an action
 * and reports the holder used through placement.
 */
using ProPresenter.DO;
using System.Collections.Generic;
using Pro.DO.Triggering;
using ProPresenter.DO.Actions;

namespace ProPresenter.ViewModels
{
    public interface IActionHandler
    {
        ActionBase Execute(IEnumerable<ActionBase> actions, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedBefore, bool droppedOutside, out IActionRepository placement);
    }
}
