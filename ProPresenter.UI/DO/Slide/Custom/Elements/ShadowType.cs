/*
 * Names the two kinds of shadow a slide element can be given.
 */
namespace ProPresenter.DO.Slide.Custom.Elements
{
    public enum ShadowType
    {
        Drop,
        Glow
    }
}
