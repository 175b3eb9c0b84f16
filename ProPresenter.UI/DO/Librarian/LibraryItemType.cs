namespace ProPresenter.DO.Librarian
{
    /// <summary>What the library panel shows: nothing, a library or a playlist.</summary>
    public enum LibraryItemType
    {
        None,
        Library,
        Playlist
    }
}
