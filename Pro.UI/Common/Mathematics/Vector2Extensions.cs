/*
 * Adds division by component and scaling by a number to double vectors, with an extension block
 * that also declares the operators.
 */
namespace Pro.Common.Mathematics
{
    /// <summary>Arithmetic of sizes and positions.</summary>
    public static class Vector2Extensions
    {
        extension(Vector2<double> v)
        {
            // Divides each component on its own; for example, (10, 6) over (2, 3) gives (5, 2),
            // and a zero divisor gives infinity or NaN.
            public Vector2<double> ComponentwiseQuotient(Vector2<double> other) => new Vector2<double>(v.X / other.X, v.Y / other.Y);

            public static Vector2<double> operator *(Vector2<double> a, double scalar) => new Vector2<double>(a.X * scalar, a.Y * scalar);

            public static Vector2<double> operator /(Vector2<double> a, double scalar) => new Vector2<double>(a.X / scalar, a.Y / scalar);
        }
    }
}
