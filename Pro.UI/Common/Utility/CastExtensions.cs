namespace Pro.Common.Utility
{
    public static class CastExtensions
    {
        /// <summary>The object as a T, or null when it is none.</summary>
        public static T As<T>(this object value) where T : class => value as T;
    }
}
