namespace Pro.UI.Controls
{
    /// <summary>The icon of a button: one of the built-in ones, or a custom image.</summary>
    public enum ImageType
    {
        ClearAll,
        Presentation,
        Media,
        Audio,
        Messages,
        Props,
        Announcements,
        VideoInput,
        Custom
    }
}
