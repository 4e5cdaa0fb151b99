using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    /// <summary>
    /// Colours the time since a board's last call: red once it has waited a day or more, gray
    /// before that.
    /// </summary>
    public class YesNoTimeConverter : IValueConverter
    {
        private const int MinutesPerDay = 24 * 60;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int minutes && minutes >= MinutesPerDay
                ? Color.FromHex("#e53935")
                : Color.FromHex("#444547");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
