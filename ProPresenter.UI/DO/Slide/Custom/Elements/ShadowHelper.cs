namespace ProPresenter.DO.Slide.Custom.Elements
{
    /// <summary>
    /// A glow gets offset 0 and radius 10; every other type gets offset 5 and radius 5.
    /// </summary>
    public static class ShadowHelper
    {
        /// <summary>A shown shadow of the type, with its defaults: a glow has no offset.</summary>
        public static Shadow GenerateShadow(ShadowType type) =>
            new Shadow { IsEnabled = true, Type = type, Offset = type == ShadowType.Glow ? 0 : 5, Radius = type == ShadowType.Glow ? 10 : 5 };
    }
}
