namespace ProPresenter.DO.Playlists
{
    /// <summary>A playlist of the library: presentations and media.</summary>
    public class GeneralPlaylist : LibraryPlaylistBase
    {
    }
}
