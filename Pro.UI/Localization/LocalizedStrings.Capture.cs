/*
 * Passes an enum value of any type on, as Enum, to another Get overload.
 */
using System;

namespace Pro.Localization
{
    public static partial class LocalizedStrings
    {
        public static string Get<T>(T value) where T : Enum => Get((Enum)value);
    }
}
