namespace Pro.Common.Mathematics
{
    /// <summary>An angle in degrees, clockwise.</summary>
    public readonly record struct Angle<T>(T Degrees) where T : struct
    {
        public static Angle<T> Zero => default;
    }
}
