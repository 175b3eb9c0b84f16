namespace ProPresenter.DO.PanelViewSettings
{
    /// <summary>Slides shown as a list of their text.</summary>
    public class ListViewSettings : IPanelViewSettings
    {
        public string Name => "List";

        public PanelViewType ViewType => PanelViewType.List;
    }
}
