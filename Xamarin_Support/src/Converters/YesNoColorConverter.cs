using System;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin_Support.Converters
{
    /// <summary>
    /// Background of a yes/no choice: true gives the selected colour, false (or no bool) the
    /// unselected one.
    /// </summary>
    public class YesNoColorConverter : IValueConverter
    {
        public static readonly Color SelectedColor = Color.FromHex("#2B7BB9");
        public static readonly Color UnselectedColor = Color.FromHex("#C6C9CC");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool selected && selected ? SelectedColor : UnselectedColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Color color && color == SelectedColor;
        }
    }
}
