using System;
using System.Globalization;
using System.Windows.Data;
using Pro.Common.Time;

namespace ProPresenter.UI
{
    /// <summary>
    /// Shows a <see cref="TimeSlice"/> as hh:mm:ss (or in the TimeSpan format the parameter names) and reads it back
    /// from such text; with the parameter "Parse" it reads the text as one (null when it is none), for a command's parameter.
    /// </summary>
    public class TimeSliceTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => parameter as string == "Parse" ? (object)(ConvertBack(value, targetType, null, culture) as TimeSlice?)
                : value is TimeSlice time ? parameter is string format ? time.ToTimeSpan().ToString(format, CultureInfo.InvariantCulture) : TimeSliceHelper.TimeSliceToString(time) : string.Empty;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => TimeSpan.TryParse(value as string, CultureInfo.InvariantCulture, out var span) ? TimeSlice.FromTimeSpan(span) : Binding.DoNothing;
    }
}
