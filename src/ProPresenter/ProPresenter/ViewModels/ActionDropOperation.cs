/*
 * Routes an item dropped onto the action area to one of three handlers, according to what kind of
 * item it is. Media cues, local files and a media type each become a media action provider for the
 * media handler. Playlists go to the playlist handler and actions go to the action handler, and
 * these paths return the action the handler produced. A remote file is downloaded first, and its
 * callback then feeds the result back through the local-file path.
 */
namespace ProPresenter.ViewModels
{
    using ProPresenter.DO;
    using ProPresenter.DO.Actions;
    using ProPresenter.DO.Cues;
    using ProPresenter.DO.Media;
    using ProPresenter.DO.Playlists;
    using Pro.DO.Triggering;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Pro.Common.Collections;
    using Pro.Common.Components;


    public class ActionDropOperation
    {
        private readonly IMediaActionHandler _mediaActionHandler;
        private readonly IPlaylistActionHandler _playlistActionHandler;
        private readonly IActionHandler _actionHandler;

        public ActionDropOperation(IMediaActionHandler mediaActionHandler, IPlaylistActionHandler playlistActionHandler, IActionHandler actionHandler)
        {
            _mediaActionHandler = mediaActionHandler;
            _playlistActionHandler = playlistActionHandler;
            _actionHandler = actionHandler;
        }

        /// <summary>
        /// Media cues become a provider with no container or drop position, and this path returns
        /// nothing.
        /// </summary>
        public void Execute(IEnumerable<MediaCue> mediaCues, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedBefore, bool droppedOutside) => 
            _mediaActionHandler.Execute(MediaActionProviderFactory.Create(mediaCues), repoContainer, repo, droppedOutside, droppedBefore);

        /// <summary>
        /// Files use ExecuteWithGrouping rather than Execute, and their provider factory is also
        /// given the container and the droppedOutside flag.
        /// </summary>
        public void Execute(IEnumerable<FileInfo> files, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedBefore, bool droppedOutside) => 
            _mediaActionHandler.ExecuteWithGrouping(MediaActionProviderFactory.Create(files, repoContainer, droppedOutside), repoContainer, repo, droppedOutside, droppedBefore);

        /// <summary>
        /// The downloaded object is cast to FileInfo and wrapped in a one-element array, so the
        /// rest of the work runs through the files overload. The work runs whenever DownloadFile
        /// invokes the callback.
        /// </summary>
        public void Execute(Pro.Common.Components.IRemoteFile remoteFile, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedBefore, bool droppedOutside) => 
            remoteFile.DownloadFile(file => Execute(new FileInfo[] { (FileInfo) file }, repoContainer, repo, droppedBefore, droppedOutside));

        /// <summary>
        /// The playlists are copied into an array before the handler sees them, so a lazy sequence
        /// is enumerated only once here.
        /// </summary>
        public ActionBase Execute<T>(IEnumerable<IPlaylist<T>> playlists, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedBefore, bool droppedOutside) where T: ProPresenterCue => 
            _playlistActionHandler.Execute(playlists.ToArray<IPlaylist<T>>(), repoContainer, repo, droppedBefore, droppedOutside);

        /// <summary>
        /// The placement output comes from the action handler: it is the repository the actions
        /// ended up in.
        /// </summary>
        public ActionBase Execute(IEnumerable<ActionBase> actions, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedBefore, bool droppedOutside, out IActionRepository placement) => 
            _actionHandler.Execute(actions.ToArray<ActionBase>(), repoContainer, repo, droppedBefore, droppedOutside, out placement);

        /// <summary>
        /// Same as the overload above, except that the placement is thrown away.
        /// </summary>
        public ActionBase Execute(IEnumerable<ActionBase> actions, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedBefore, bool droppedOutside) => 
            _actionHandler.Execute(actions.ToArray<ActionBase>(), repoContainer, repo, droppedBefore, droppedOutside, out _);

        /// <summary>
        /// Builds a provider from a bare media type, using the container and droppedOutside.
        /// </summary>
        public void Execute(MediaType mediaType, IActionRepoContainer repoContainer, IActionRepository repo, bool droppedBefore, bool droppedOutside) => 
            _mediaActionHandler.Execute(MediaActionProviderFactory.Create(mediaType, repoContainer, droppedOutside), repoContainer, repo, droppedOutside, droppedBefore);
    }
}
