using System;
using System.Globalization;
using DorraNor.Enums;
using DorraNor.Helpers;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    /// <summary>
    /// The finished boards search box says what the search looks at: board number, partner, chat
    /// text or notes, in the texts of the filter page.
    /// </summary>
    public class BoardFilterTypeToPlaceholderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case BoardFilterType.Board:
                    return LocalizationResourceManager.Instance["OnBoardNumber"];
                case BoardFilterType.ChatText:
                    return LocalizationResourceManager.Instance["OnChatText"];
                case BoardFilterType.Notes:
                    return LocalizationResourceManager.Instance["OnNotes"];
                default:
                    return LocalizationResourceManager.Instance["OnPartnerName"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
