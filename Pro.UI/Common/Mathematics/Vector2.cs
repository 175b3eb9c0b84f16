namespace Pro.Common.Mathematics
{
    /// <summary>A pair of values: a size or a position.</summary>
    public readonly record struct Vector2<T>(T X, T Y) where T : struct
    {
        public static Vector2<T> Zero => default;

        /// <summary>Both values the same: a square size.</summary>
        public Vector2(T value) : this(value, value)
        {
        }

        public static Vector2<T> operator +(Vector2<T> a, Vector2<T> b) => new Vector2<T>(Combine(a.X, b.X, 1), Combine(a.Y, b.Y, 1));

        public static Vector2<T> operator -(Vector2<T> a, Vector2<T> b) => new Vector2<T>(Combine(a.X, b.X, -1), Combine(a.Y, b.Y, -1));

        private static T Combine(T a, T b, int sign) => (T)System.Convert.ChangeType(System.Convert.ToDouble(a) + sign * System.Convert.ToDouble(b), typeof(T));
    }
}
