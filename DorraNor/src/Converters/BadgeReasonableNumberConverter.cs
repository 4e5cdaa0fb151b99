using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    /// <summary>
    /// Shows a badge count as text, capped at "99+" so the badge keeps its size.
    /// </summary>
    public class BadgeReasonableNumberConverter : IValueConverter
    {
        private const int MaxShown = 99;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is int count))
                return null;

            return count > MaxShown ? $"{MaxShown}+" : count.ToString(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
