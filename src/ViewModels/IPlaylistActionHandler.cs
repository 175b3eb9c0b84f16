/*
 * Declares placing dropped playlists into a holder as an action. The cue type is generic, so
 * playlists of any ProPresenterCue subtype can be passed.
 */
using ProPresenter.DO;
using System.Collections.Generic;
using Pro.DO.Triggering;
using ProPresenter.DO.Actions;
using ProPresenter.DO.Cues;
using ProPresenter.DO.Playlists;

namespace ProPresenter.ViewModels
{
    public interface IPlaylistActionHandler
    {
        ActionBase Execute<T>(IEnumerable<IPlaylist<T>> playlists, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedBefore, bool droppedOutside) where T : ProPresenterCue;
    }
}
