namespace ProPresenter.DO.Import
{
    /// <summary>Which playlists an imported playlist goes into.</summary>
    public enum PlaylistLocation
    {
        Library,
        Media,
        Audio,
        PRESENTATION = Library,
        VISUAL = Media
    }
}
