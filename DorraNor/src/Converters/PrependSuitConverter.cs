/*
 * Prefixes the bound value's text with a card suit symbol chosen by the binding parameter, which
 * is matched case-insensitively against the four suit names.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    public class PrependSuitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            string prefix = "";

            // The parameter must be non-null; an unmatched name leaves the prefix empty, so the
            // text shows bare.
            switch (parameter.ToString().ToLower())
            {
                case "spades":
                    // U+FE0F requests emoji presentation of the symbol, and the trailing space
                    // separates it from the value.
                    prefix = "♠\uFE0F ";
                    break;

                case "hearts":
                    prefix = "♥\uFE0F ";
                    break;

                case "diamonds":
                    prefix = "♦\uFE0F ";
                    break;

                case "clubs":
                    prefix = "♣\uFE0F ";
                    break;
            }

            // The value must also be non-null, e.g. 5 with "Hearts" gives "♥️ 5".
            return prefix + value.ToString();
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
