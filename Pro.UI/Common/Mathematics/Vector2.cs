namespace Pro.Common.Mathematics
{
    /// <summary>A pair of values: a size or a position.</summary>
    public readonly record struct Vector2<T>(T X, T Y) where T : struct
    {
        public static Vector2<T> Zero => default;
    }
}
