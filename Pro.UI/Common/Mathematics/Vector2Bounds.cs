/*
 * Takes the smaller value of each component of double vectors, and converts integer vectors to
 * another struct type.
 */
using System;

namespace Pro.Common.Mathematics
{
    /// <summary>Bounding and converting sizes.</summary>
    public static class Vector2Bounds
    {
        /// <summary>The smaller of each component.</summary>
        public static Vector2<double> Min(this Vector2<double> v, Vector2<double> other) => new Vector2<double>(Math.Min(v.X, other.X), Math.Min(v.Y, other.Y));

        /// <summary>
        /// Each component goes through Convert.ChangeType; for example, (3, 4) cast to double gives
        /// (3.0, 4.0), and a type int can't be converted to throws.
        /// </summary>
        public static Vector2<U> Cast<U>(this Vector2<int> v) where U : struct =>
            new Vector2<U>((U)Convert.ChangeType(v.X, typeof(U)), (U)Convert.ChangeType(v.Y, typeof(U)));
    }
}
