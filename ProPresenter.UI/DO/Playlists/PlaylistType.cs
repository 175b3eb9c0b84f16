/*
 * Names the kinds of playlist. Group and ProPlaylist are aliases of Folder and Playlist, and None
 * is -1.
 */
namespace ProPresenter.DO.Playlists
{
    public enum PlaylistType
    {
        Playlist,
        Folder,
        Shared,
        Library,
        Group = Folder,
        Smart,
        Planner,
        ProPlaylist = Playlist,
        None = -1
    }
}
