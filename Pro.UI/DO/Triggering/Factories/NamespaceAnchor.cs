namespace Pro.DO.Triggering.Factories
{
    // CustomSlideMenuVM names this namespace in a using directive, though none of its types is needed here yet.
    internal static class NamespaceAnchor
    {
    }
}
