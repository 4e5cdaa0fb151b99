/*
 * Flips a bound boolean for XAML bindings, so one flag can drive an opposite state such as hiding
 * a control.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace DorraNor.Converters
{
    internal class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-bool value is returned as is rather than inverted.
            if (!(value is bool result))
            {
                return value;
            }

            return !result;
        }

        /// <summary>
        /// Only one-way bindings can use this converter, since writing back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
