namespace ProPresenter.Controller.Triggering
{
    /// <summary>Where a triggered item was triggered from.</summary>
    public enum CueLocation
    {
        Library,
        Playlist
    }
}
