using System;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin_Support.Converters
{
    /// <summary>
    /// True when the value has text, false for null or an empty text.
    /// </summary>
    public class StringNullOrEmptyBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
