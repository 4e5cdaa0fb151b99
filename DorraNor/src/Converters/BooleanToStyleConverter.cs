using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    /// <summary>
    /// Picks TrueStyle or FalseStyle, e.g. a read or an unread document line.
    /// </summary>
    public class BooleanToStyleConverter : IValueConverter
    {
        public Style TrueStyle { get; set; }
        public Style FalseStyle { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? TrueStyle : FalseStyle;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == TrueStyle;
        }
    }
}
