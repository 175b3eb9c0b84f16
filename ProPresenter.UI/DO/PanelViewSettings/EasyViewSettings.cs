namespace ProPresenter.DO.PanelViewSettings
{
    /// <summary>Slides shown large, one row of text beside each.</summary>
    public class EasyViewSettings : IPanelViewSettings
    {
        public string Name => "Easy";

        public PanelViewType ViewType => PanelViewType.Easy;
    }
}
