/*
 * Turns dropped media into action repositories, either handed to an existing target repo or
 * inserted into the container as new repos. The grouping variant inserts one batch per group,
 * chains each batch after the previous one, and wraps the whole drop in one undo commit when the
 * container has an undo stack.
 */
namespace ProPresenter.ViewModels
{
    using ProPresenter.DO;
    using ProPresenter.DO.Actions;
    using System.Collections.Generic;
    using System.Linq;
    using Pro.DO.Triggering;
    using Pro.Common.Components.Reversibility;

    public class MediaActionHandler : IMediaActionHandler
    {
        private readonly IActionRepositoryProvider _provider;
        private readonly IActionRepositoryGroupStrategy _groupStategy;

        public MediaActionHandler(IActionRepositoryProvider provider, IActionRepositoryGroupStrategy groupStrategy)
        {
            _provider = provider;
            _groupStategy = groupStrategy;
        }

        public void Execute(IMediaActionProvider mediaActionProvider, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedOutside, bool droppedBefore)
        {
            IEnumerable<MediaAction> actions = mediaActionProvider.GetActions();
            // A drop outside the list, or with no target repo, creates new repos; otherwise the
            // actions go to the target repo.
            bool insert = droppedOutside || (repo == null);
            // Passing null asks the provider for new repos rather than targeting the existing one.
            IActionRepository[] repos = _provider.GetRepos(insert ? null : repo, actions).ToArray();
            if (insert)
            {
                repoContainer.Insert(repos, repo, droppedBefore);
            }
        }

        public void ExecuteWithGrouping(IMediaActionProvider mediaActionProvider, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedOutside, bool droppedBefore)
        {
            // BeginCommit and EndCommit bracket all inserts so they undo as one step; both are
            // skipped when UndoStack is null.
            repoContainer.UndoStack?.BeginCommit(UndoActionTypes.ActionInsertModify.ToAction());
            bool insert = droppedOutside || (repo == null);
            if (insert)
            {
                foreach((string grouping, IEnumerable<MediaAction> actions) in mediaActionProvider.GetGroupedActions())
                {
                    IActionRepository[] repos = _provider.GetRepos(null, actions).ToArray();
                    repoContainer.Insert(repos, repo, droppedBefore);
                    _groupStategy?.AssignGroup(repoContainer, grouping, repos);
                    // Anchors the next group after this one: groups A then B dropped before X go
                    // in as A before X, then B after A's last repo. An empty group leaves the
                    // anchor null.
                    repo = repos.LastOrDefault();
                    droppedBefore = false;
                }
            }
            else
            {
                // ToArray forces the sequence to be enumerated; the repos it returns are not used.
                _provider.GetRepos(repo, mediaActionProvider.GetActions()).ToArray();
            }
            repoContainer.UndoStack?.EndCommit();
        }
    }
}
