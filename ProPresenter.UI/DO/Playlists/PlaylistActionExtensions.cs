/*
 * Turns a playlist into a PlaylistAction that refers to the playlist by its ID and carries its
 * name.
 */
using Pro.DO.Triggering;
using ProPresenter.DO.Actions;

namespace ProPresenter.DO.Playlists
{
    public static class PlaylistActionExtensions
    {
        /// <summary>An action that starts the playlist.</summary>
        public static ActionBase ToAction<T>(this IPlaylist<T> playlist) where T : class
        {
            // A null playlist gives a null action rather than an exception.
            return playlist == null ? null : new PlaylistAction { PlaylistID = playlist.ID, Name = playlist.Name };
        }
    }
}
