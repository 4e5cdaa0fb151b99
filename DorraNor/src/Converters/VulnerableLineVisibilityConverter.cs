/*
 * Decides whether a vulnerability line is shown for a seat, where the bound string names the
 * vulnerable side and the binding parameter supplies the player's PositionType.
 */
using Belnolin.Core.Shared.Enum;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    public class VulnerableLineVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            var vulnerability = value as string;

            // The parameter must be a boxed PositionType; anything else, null included, gives no
            // value, and the line is hidden.
            PositionType? playerPosition
                = parameter as PositionType?;

            if (string.IsNullOrWhiteSpace(vulnerability)
                || !playerPosition.HasValue)
            {
                return false;
            }

            // Matching is case-sensitive: "NS" shows the line for North or South, "EW" for East or
            // West, "All" for every seat, and any other string hides it.
            switch (vulnerability)
            {
                case "NS":
                    return (PositionType)parameter
                        == PositionType.North
                        || (PositionType)parameter
                        == PositionType.South;

                case "EW":
                    return (PositionType)parameter
                        == PositionType.East
                        || (PositionType)parameter
                        == PositionType.West;

                case "All":
                    return true;

                default: 
                    return false;
            }
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
