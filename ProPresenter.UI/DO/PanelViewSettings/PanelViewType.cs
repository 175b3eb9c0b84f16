/*
 * Which of the three panel layouts a view-settings object uses.
 */
namespace ProPresenter.DO.PanelViewSettings
{
    public enum PanelViewType
    {
        Thumbnail,
        Easy,
        List
    }
}
