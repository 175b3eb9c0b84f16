using System;

namespace Pro.Localization
{
    public static partial class LocalizedStrings
    {
        /// <summary>The string of an enum value, keyed &lt;EnumType&gt;_&lt;Value&gt; (TimeFormat_AM).</summary>
        public static string Get(Enum value) => Get(value.GetType().Name + "_" + value);
    }
}
