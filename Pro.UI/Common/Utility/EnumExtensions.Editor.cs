using System;

namespace Pro.Common.Utility
{
    public static partial class EnumExtensions
    {
        /// <summary>Whether the value holds any of the flags.</summary>
        public static bool AnyFlags<T>(this T value, T flags) where T : Enum => (Convert.ToInt64(value) & Convert.ToInt64(flags)) != 0;
    }
}
