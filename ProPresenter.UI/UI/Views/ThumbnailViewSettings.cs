using ProPresenter.DO.PanelViewSettings;

namespace ProPresenter.UI.Views
{
    /// <summary>Slides shown as a grid of thumbnails.</summary>
    public class ThumbnailViewSettings : IPanelViewSettings
    {
        public string Name => "Thumbnails";
    }
}
