/*
 * Two states of a collapsible part; CollapseStateExtensions maps a bool onto them.
 */
namespace ProPresenter.DO.Analytics
{
    public enum CollapseState
    {
        Expanded,
        Collapsed
    }
}
