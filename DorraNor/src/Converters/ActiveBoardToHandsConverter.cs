using System;
using System.Globalization;
using DorraNor.Models;
using Xamarin.Forms;

namespace DorraNor.Converters
{
    /// <summary>
    /// The cards of the player's own hand in the suit named by the parameter (Spades, Hearts,
    /// Diamonds or Clubs): West's when West's hand is the visible one, else East's.
    /// </summary>
    public class ActiveBoardToHandsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ActiveBoardPreviewViewModel board))
                return null;

            var seat = board.WestHandVisible ? "West" : "East";
            return typeof(ActiveBoardPreviewViewModel).GetProperty(seat + parameter)?.GetValue(board);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
