/*
 * Gives back the item of a ListView's tap, so a command bound to ItemTapped receives that item and
 * not the event arguments.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin_Support.Converters
{
    /// <summary>
    /// EventArgsConverter for a ListView's ItemTapped: gives the tapped item.
    /// </summary>
    public class ItemTappedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than ItemTappedEventArgs, null included, converts to null.
            return (value as ItemTappedEventArgs)?.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
