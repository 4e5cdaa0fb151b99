using System;
using System.Collections;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Converters
{
    /// <summary>
    /// Turns an int, list or string into "has content" for bindings; any other type, including
    /// null, counts as empty.
    /// </summary>
    public class EmptyToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            bool isNotEmpty = false;

            // if int - is it > 0
            if (value is int i)
                isNotEmpty = i > 0;

            // if list - does it have entries
            if (value is IList list)
                isNotEmpty = list.Count > 0;

            // if string - does it have content
            if (value is string s)
                isNotEmpty = !string.IsNullOrEmpty(s)
                    && !string.IsNullOrWhiteSpace(s);

            // we are converting diferently,
            // so we just inverse the value
            bool isInversed = false;
            // Only the parameter "inverse", in any letter case, flips the result, so the same
            // converter can hide or show on empty.
            if (parameter is string s2)
                isInversed = s2.ToLower() == "inverse";

            return isInversed
                ? !isNotEmpty : isNotEmpty;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
