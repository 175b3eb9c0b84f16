/*
 * Turns a dropped playlist into a PlaylistAction and places it in action repositories. When the
 * drop is outside any repository or has no target, the container receives new repositories.
 */
namespace ProPresenter.ViewModels
{
    using ProPresenter.DO;
    using ProPresenter.DO.Actions;
    using ProPresenter.DO.Cues;
    using ProPresenter.DO.Playlists;
    using System.Collections.Generic;
    using System.Linq;
    using Pro.DO.Triggering;
    using Pro.Common.Collections;

    public class PlaylistActionHandler : IPlaylistActionHandler
    {
        private readonly IActionRepositoryProvider _provider;

        public PlaylistActionHandler(IActionRepositoryProvider provider)
        {
            _provider = provider;
        }

        public ActionBase Execute<T>(IEnumerable<IPlaylist<T>> playlists, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedBefore, bool droppedOutside) where T: ProPresenterCue
        {
            // Only the last playlist is converted; any earlier playlists in the sequence are
            // ignored.
            PlaylistAction action = GetAction(playlists.LastOrDefault());

            bool insert = droppedOutside || (repo == null);
            // The single action is wrapped as a one-item sequence for the provider. Null is passed
            // as the target when inserting.
            IActionRepository[] repos = _provider.GetRepos(insert ? null : repo, (action).ToEnumerable()).ToArray();
            if (insert)
            {
                repoContainer.Insert(repos, repo, droppedBefore);
            }
            // Returns the action whether it was inserted or not.
            return action;
        }
        /// <summary>
        /// Gives null if the playlist's ToAction result is not a PlaylistAction.
        /// </summary>
        private static PlaylistAction GetAction<T>(IPlaylist<T> playlist) where T: ProPresenterCue => playlist.ToAction() as PlaylistAction;
    }
}
