/*
 * Maps a boolean to one of two colors, with true giving the lighter shade and false the darker
 * one.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    public class YesNoPartnerColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws for null or any non-bool value, so the binding must supply a bool.
            var val = (bool)value;

            if (val == true)
            {
                return Color.FromHex("#c6c9cc");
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
