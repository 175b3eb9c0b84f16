namespace ProPresenter.UI.TransportStatus
{
    /// <summary>The layer group a transport bar follows.</summary>
    public enum TransportStatusView
    {
        None,
        Presentation,
        Announcement,
        Audio,
        ProGraphics
    }
}
