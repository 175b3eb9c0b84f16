namespace ProPresenter.DO.Slide.Links
{
    /// <summary>Which playlist item a playlist-item link names.</summary>
    public enum PlaylistItemSource
    {
        Current,
        Next,
        Previous
    }
}
