namespace ProPresenter.DO.Actions
{
    /// <summary>A layer that a clear clears (the second names are the layer names of the preview bar).</summary>
    public enum ClearType
    {
        Audio,
        AudioEffects,
        Messages,
        Message = Messages,
        Prop,
        Props = Prop,
        Announcements,
        Announcement = Announcements,
        Presentation,
        Slide = Presentation,
        PresentationMedia,
        Background = PresentationMedia,
        VideoInput,
        LiveVideo = VideoInput
    }
}
