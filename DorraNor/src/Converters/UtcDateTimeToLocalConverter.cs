/*
 * Converts a bound DateTime to local time for display; any other value, null included, yields an
 * empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    internal class UtcDateTimeToLocalConverter : IValueConverter
    {
        public object Convert(
            object value, 
            Type targetType,
            object parameter, 
            CultureInfo culture)
        {
            if (!(value is DateTime result))
            {
                return string.Empty;
            }

            // ToLocalTime treats a value of Unspecified kind as UTC and returns a value already of
            // Local kind unchanged.
            return result.ToLocalTime();
        }

        public object ConvertBack(object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            return value;
        }
    }
}
