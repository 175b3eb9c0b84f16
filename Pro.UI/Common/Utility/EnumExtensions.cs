using System;
using System.ComponentModel;
using System.Reflection;

namespace Pro.Common.Utility
{
    public static partial class EnumExtensions
    {
        /// <summary>The value's [Description], or its name when it has none.</summary>
        public static string GetEnumDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }
    }
}
