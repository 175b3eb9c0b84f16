namespace ProPresenter.DO.Playlists
{
    /// <summary>A playlist of the library's playlists, that presentations can be added to.</summary>
    public interface ILibraryPlaylist<T> : IPlaylist<T> where T : class
    {
    }
}
