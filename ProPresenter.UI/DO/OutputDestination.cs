namespace ProPresenter.DO
{
    /// <summary>Where a presentation is shown: the presentation layers, or the announcement layer.</summary>
    public enum OutputDestination
    {
        Primary,
        Presentation = Primary,
        Announcements
    }
}
