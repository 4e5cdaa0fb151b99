/*
 * Shows a DateTimeOffset or DateTime as the culture's short date ("d") after moving it to local
 * time, and shows null for any other value.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    /// <summary>
    /// Shows a date as the short date of the reader's culture, in local time.
    /// </summary>
    public class DateTimeOffsetToShortDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case DateTimeOffset offset:
                    return offset.ToLocalTime().ToString("d", culture);
                case DateTime date:
                    // DateTime.ToLocalTime treats an Unspecified kind as UTC and leaves a Local
                    // kind unchanged, so near midnight the shown day can shift.
                    return date.ToLocalTime().ToString("d", culture);
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
