namespace ProPresenter.DO.Import
{
    /// <summary>The kind of item an import brings in.</summary>
    public enum RequestHandlerType
    {
        Presentation,
        Media,
        Audio,
        Playlist,
        Theme
    }
}
