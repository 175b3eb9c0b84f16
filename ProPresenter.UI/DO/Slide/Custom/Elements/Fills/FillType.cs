/*
 * Fill kinds; SolidColor is an alias with the same value as Solid.
 */
namespace ProPresenter.DO.Slide.Custom.Elements.Fills
{
    public enum FillType
    {
        Solid,
        SolidColor = Solid,
        Gradient,
        Media,
        LiveVideo,
        HTML
    }
}
