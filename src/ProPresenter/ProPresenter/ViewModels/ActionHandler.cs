/*
 * Places dropped actions into action repositories and returns the last action as the one to focus.
 * A drop outside any repository, or one with no target, gets new repositories inserted into the
 * container.
 */
namespace ProPresenter.ViewModels
{
    using ProPresenter.DO;
    using ProPresenter.DO.Actions;
    using System.Collections.Generic;
    using System.Linq;
    using Pro.DO.Triggering;

    public class ActionHandler : IActionHandler
    {
        private readonly IActionRepositoryProvider _provider;

        public ActionHandler(IActionRepositoryProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// Placement starts as the target repo, so null or empty input returns null and leaves
        /// placement as repo. When inserting, placement becomes the first repository returned, or
        /// null if there are none. For actions [a, b], the method returns b.
        /// </summary>
        public ActionBase Execute(IEnumerable<ActionBase> actions, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedBefore, bool droppedOutside, out IActionRepository placement)
        {
            placement = repo;
            if ((actions == null) || !actions.Any())
            {
                return null;
            }
            bool insert = droppedOutside || (repo == null);
            // The provider gets null as the target when inserting, and the actual target
            // otherwise.
            IActionRepository[] repos = _provider.GetRepos(insert ? null : repo, actions).ToArray();
            if (insert)
            {
                repoContainer.Insert(repos, repo, droppedBefore);
                placement = repos.FirstOrDefault();
            }
            return actions.LastOrDefault();
        }
    }
}
