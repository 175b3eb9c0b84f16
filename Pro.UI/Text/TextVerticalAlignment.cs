/*
 * Where the whole text sits vertically in its shape.
 */
namespace Pro.Text
{
    public enum TextVerticalAlignment
    {
        Top,
        Middle,
        Bottom
    }
}
