/*
 * Maps true to Expanded and false to Collapsed.
 */
namespace ProPresenter.DO.Analytics
{
    public static class CollapseStateExtensions
    {
        public static CollapseState ToCollapseState(this bool isExpanded) => isExpanded ? CollapseState.Expanded : CollapseState.Collapsed;
    }
}
