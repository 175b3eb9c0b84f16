namespace ProPresenter.DO.PanelViewSettings
{
    /// <summary>How a panel of slides is shown.</summary>
    public interface IPanelViewSettings
    {
        string Name { get; }

        PanelViewType ViewType { get; }
    }
}
