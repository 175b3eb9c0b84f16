/*
 * A one-way WPF value converter: bound enum values become localized display text, and edits made
 * in the view never reach the bound source.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pro.Common.Attributes;

namespace ProPresenter.UI
{
    /// <summary>Shows an enum value by the localized string its LocalizationKey names.</summary>
    public class LocalizedEnumConverter : IValueConverter
    {
        /// <summary>
        /// Null and non-enum values fail the pattern match and are returned as given.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is Enum e ? LocalizationKeyAttribute.GetLocalizedName(e) : value;

        /// <summary>
        /// Binding.DoNothing tells the binding engine to leave the source property unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => Binding.DoNothing;
    }
}
