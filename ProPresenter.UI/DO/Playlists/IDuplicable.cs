namespace ProPresenter.DO.Playlists
{
    /// <summary>A playlist or folder that can make a copy of itself under a new ID.</summary>
    public interface IDuplicable<T> where T : class
    {
        IPlaylist<T> Duplicate();
    }
}
