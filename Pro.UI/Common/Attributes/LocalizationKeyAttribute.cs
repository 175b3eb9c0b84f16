using System;
using System.Linq;
using System.Reflection;
using Pro.Localization;

namespace Pro.Common.Attributes
{
    /// <summary>Names the localized string that shows a value (an enum member) to the user.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizationKeyAttribute : Attribute
    {
        public LocalizationKeyAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }

        /// <summary>The value's localized name; its own name when it has no key.</summary>
        public static string GetLocalizedName(Enum value)
        {
            var key = value.GetType().GetField(value.ToString())?.GetCustomAttributes<LocalizationKeyAttribute>().FirstOrDefault()?.Key;
            return key == null ? value.ToString() : LocalizedStrings.Get(key);
        }
    }
}
