/*
 * Maps a ranking string to a color: exactly "green" gives the first color, and anything else,
 * including null, gives the second.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    public class RankingColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the value is not null and not a string.
            var val = (string)value;

            if (val == "green")
            {
                return Color.FromHex("#78ac36");
            }
            else
            {
                return Color.FromHex("#444547");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
