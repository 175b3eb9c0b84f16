/*
 * Edges and centres ElementOrdonnance aligns to: three across, three down.
 */
namespace ProPresenter.DO.Slide.Custom.Elements
{
    public enum AlignmentType
    {
        Left,
        Center,
        Right,
        Top,
        Middle,
        Bottom
    }
}
