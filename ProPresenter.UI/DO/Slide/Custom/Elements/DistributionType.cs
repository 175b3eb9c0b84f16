/*
 * Axis along which ElementOrdonnance spaces elements evenly, across or down.
 */
namespace ProPresenter.DO.Slide.Custom.Elements
{
    public enum DistributionType
    {
        Horizontal,
        Vertical
    }
}
