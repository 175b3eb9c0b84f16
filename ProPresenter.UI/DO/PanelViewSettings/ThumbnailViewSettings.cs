namespace ProPresenter.DO.PanelViewSettings
{
    /// <summary>Slides shown as a grid of thumbnails.</summary>
    public class ThumbnailViewSettings : IPanelViewSettings
    {
        public string Name => "Thumbnails";

        public PanelViewType ViewType => PanelViewType.Thumbnail;
    }
}
