namespace ProPresenter.UI.Transitions
{
    // CustomSlideMenuVM names this namespace in a using directive, though none of its types is needed here yet.
    internal static class NamespaceAnchor
    {
    }
}
