/*
 * Combines three bound values into one visibility flag, true only when the first two are false and
 * the third is true.
 */
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    public class UndoCallVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values,
            System.Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // Fewer than three values means some input is missing, so the control stays hidden.
            if (values == null 
                || !values.Any()
                || values.Length < 3)
            {
                return false;
            }

            // An as bool? cast yields null for a missing or non-bool entry, and null equals
            // neither true nor false, so such an entry forces false.
            bool? boardUnopened = values[0] as bool?;
            bool? myTurn = values[1] as bool?;
            bool? hasCall = values[2] as bool?;

            return boardUnopened == false
                && myTurn == false
                && hasCall == true;
        }

        public object[] ConvertBack(object value,
            System.Type[] targetTypes,
            object parameter,
            CultureInfo culture)
        {
            return null;
        }
    }
}
