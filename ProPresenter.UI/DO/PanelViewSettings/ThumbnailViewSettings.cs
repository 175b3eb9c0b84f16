namespace ProPresenter.DO.PanelViewSettings
{
    /// <summary>Slides shown as a grid of thumbnails.</summary>
    public class ThumbnailViewSettings : IPanelViewSettings
    {
        public string Name => "Thumbnails";

        public ThumbnailViewSettings()
        {
        }

        public ThumbnailViewSettings(bool showLabels, bool showGroupNames, double thumbnailSize)
        {
            ShowLabels = showLabels;
            ShowGroupNames = showGroupNames;
            ThumbnailSize = thumbnailSize;
        }

        public bool ShowLabels { get; set; } = true;

        public bool ShowGroupNames { get; set; } = true;

        /// <summary>The thumbnails' width; 0 for the panel's own.</summary>
        public double ThumbnailSize { get; set; }

        /// <summary>Whether the slides' scrim items show.</summary>
        public bool ShowScrimItems { get; set; } = true;

        public PanelViewType ViewType => PanelViewType.Thumbnail;
    }
}
