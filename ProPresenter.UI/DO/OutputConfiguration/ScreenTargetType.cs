namespace ProPresenter.DO.OutputConfiguration
{
    /// <summary>What a screen shows: the audience output, a stage layout, or a video output (capture).</summary>
    public enum ScreenTargetType
    {
        Audience,
        Stage,
        Video
    }
}
