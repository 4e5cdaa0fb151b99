using System;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin_Support.Converters
{
    /// <summary>
    /// The opposite of YesNoColorConverter, for the "no" button of a yes/no pair: false gives the
    /// selected colour, true the unselected one.
    /// </summary>
    public class NoYesColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool selected && !selected ? YesNoColorConverter.SelectedColor : YesNoColorConverter.UnselectedColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is Color color && color == YesNoColorConverter.SelectedColor);
        }
    }
}
