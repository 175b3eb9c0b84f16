namespace ProPresenter.DO.Playlists
{
    public enum PlaylistType
    {
        None,
        Playlist,
        Group
    }
}
