namespace Pro.Common.Mathematics
{
    /// <summary>A place on a rectangle: its centre, a side or a corner.</summary>
    public enum Direction
    {
        Center,
        Top,
        Bottom,
        Left,
        Right,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
