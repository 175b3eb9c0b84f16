namespace ProPresenter.DO.Media
{
    /// <summary>What a video shows once it stops at its end.</summary>
    public enum EndBehaviorType
    {
        Stop,
        StopOnBlack,
        StopOnClear,
        FadeToBlack,
        FadeToClear
    }
}
