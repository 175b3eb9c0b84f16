using System;
using System.Globalization;
using System.Windows.Data;
using Pro.Common.Mathematics;

namespace ProPresenter.UI
{
    /// <summary>Shows an <see cref="Angle{T}"/> as its degrees and reads it back from such text.</summary>
    public class AngleTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is Angle<double> angle ? angle.Degrees.ToString(culture) : string.Empty;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => double.TryParse(value as string, NumberStyles.Float, culture, out var degrees) ? new Angle<double>(degrees) : Binding.DoNothing;
    }
}
