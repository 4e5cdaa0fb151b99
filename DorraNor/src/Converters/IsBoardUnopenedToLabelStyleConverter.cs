/*
 * Picks a label style from the application resources based on a boolean: true gives the bold board
 * style, while false or any non-boolean value gives the plain board style.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    internal class IsBoardUnopenedToLabelStyleConverter
        : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Null or non-bool input falls back to the plain style, so only an actual true selects
            // bold.
            if(!(value is bool result))
            {
                return Application.Current.Resources[
                    "BoardLabelStyle"];
            }
            if (!result)
            {
                return Application.Current.Resources[
                    "BoardLabelStyle"];
            }
            return Application.Current.Resources[
                "BoardBoldLabelStyle"];
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return Application.Current.Resources[
                "BoardLabelStyle"];
        }
    }
}
