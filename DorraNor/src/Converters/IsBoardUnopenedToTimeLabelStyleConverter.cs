/*
 * Picks a time label style from the application resources: true selects the bold time style, while
 * false or any non-boolean value selects the regular time style.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    internal class IsBoardUnopenedToTimeLabelStyleConverter
        : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if(!(value is bool result))
            {
                return Application.Current.Resources[
                    "TimeLabelStyle"];
            }
            if (!result)
            {
                return Application.Current.Resources[
                    "TimeLabelStyle"];
            }
            return Application.Current.Resources[
                "TimeLabelBoldStyle"];
        }

        /// <summary>
        /// Writing back ignores the incoming value and returns the regular time style resource
        /// itself, not a boolean, so two-way bindings would receive a style object.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return Application.Current.Resources[
                "TimeLabelStyle"];
        }
    }
}
