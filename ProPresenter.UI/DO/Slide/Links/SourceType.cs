namespace ProPresenter.DO.Slide.Links
{
    /// <summary>What a countdown or name link reads.</summary>
    public enum SourceType
    {
        CurrentTime,
        RemainingTime,
        PresentationName,
        PlaylistName
    }
}
