/*
 * Converts a ColorValue to the text of its WPF Color and parses text back through ColorConverter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Pro.Common.Utility;

namespace ProPresenter.UI
{
    /// <summary>Shows a <see cref="ColorValue"/> as #AARRGGBB and reads it back from a colour's name or code.</summary>
    public class ColorValueTextConverter : IValueConverter
    {
        /// <summary>
        /// Anything that is not a ColorValue, null included, shows as an empty string; opaque red
        /// shows as #FFFF0000.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is ColorValue color ? ((Color)color).ToString() : string.Empty;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return (ColorValue)(Color)ColorConverter.ConvertFromString(value as string);
            }
            catch (FormatException)
            {
                // Unparseable text leaves the bound source unchanged.
                return Binding.DoNothing;
            }
        }
    }
}
