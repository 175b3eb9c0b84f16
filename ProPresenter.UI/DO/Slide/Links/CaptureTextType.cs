namespace ProPresenter.DO.Slide.Links
{
    /// <summary>What of the capture session a capture link shows.</summary>
    public enum CaptureTextType
    {
        SlideCues,
        Status,
        ElapsedTime
    }
}
