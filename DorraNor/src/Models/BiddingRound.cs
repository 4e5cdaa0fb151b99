/*
 * Holds one row of a bidding table: the rendered call and its explanation for each of the four
 * seats, plus turn flags and turn images for West and East. SetCall places a call into the seat
 * that made it, and SetLeadingHyphensForDealerCall fills the seats ahead of the dealer with a dash
 * placeholder so the dealer's call lands in the right column. Every setter returns early when the
 * value is unchanged, so PropertyChanged fires only on a real change and bound views refresh only
 * then. Columns are treated in the order West, North, East, South.
 */
using DorraNor.Enums;
using DorraNor.Helpers;
using Prism.Mvvm;
using Xamarin.Forms;

namespace DorraNor.Models
{
    public class BiddingRound : BindableBase
    {
        #region Property WestCall
        /// <summary>
        /// Kept as a FormattedString rather than plain text so a call can carry styled spans, such
        /// as card icons or the dash placeholder.
        /// </summary>
        private FormattedString _westCall;

        public FormattedString WestCall
        {
            get { return _westCall; }
            set
            {
                // Equals short-circuits when the same instance or an equal value is assigned
                // again, so no PropertyChanged is raised.
                if (Equals(_westCall, value)) return;
                _westCall = value;
                OnPropertyChanged(nameof(WestCall));
            }
        }
        #endregion

        #region Property NorthCall
        private FormattedString _northCall;

        public FormattedString NorthCall
        {
            get { return _northCall; }
            set
            {
                if (Equals(_northCall, value)) return;
                _northCall = value;
                OnPropertyChanged(nameof(NorthCall));
            }
        }
        #endregion

        #region Property EastCall
        private FormattedString _eastCall;

        public FormattedString EastCall
        {
            get { return _eastCall; }
            set
            {
                if (Equals(_eastCall, value)) return;
                _eastCall = value;
                OnPropertyChanged(nameof(EastCall));
            }
        }
        #endregion

        #region Property SouthCall
        private FormattedString _southCall;

        public FormattedString SouthCall
        {
            get { return _southCall; }
            set
            {
                if (Equals(_southCall, value)) return;
                _southCall = value;
                OnPropertyChanged(nameof(SouthCall));
            }
        }
        #endregion

        #region Property WestExplanation
        /// <summary>
        /// Text shown alongside West's call; SetCall stores its explanation argument here
        /// unchanged, including null.
        /// </summary>
        private string _westExplanation;

        public string WestExplanation
        {
            get { return _westExplanation; }
            set
            {
                // Ordinal comparison means a value differing only in letter case still counts as a
                // change and notifies; null to null returns early.
                if (string.Equals(_westExplanation, value, System.StringComparison.Ordinal)) return;
                _westExplanation = value;
                OnPropertyChanged(nameof(WestExplanation));
            }
        }
        #endregion

        #region Property NorthExplanation
        private string _northExplanation;

        public string NorthExplanation
        {
            get { return _northExplanation; }
            set
            {
                if (string.Equals(_northExplanation, value, System.StringComparison.Ordinal)) return;
                _northExplanation = value;
                OnPropertyChanged(nameof(NorthExplanation));
            }
        }
        #endregion

        #region Property EastExplanation
        private string _eastExplanation;

        public string EastExplanation
        {
            get { return _eastExplanation; }
            set
            {
                if (string.Equals(_eastExplanation, value, System.StringComparison.Ordinal)) return;
                _eastExplanation = value;
                OnPropertyChanged(nameof(EastExplanation));
            }
        }
        #endregion

        #region Property SouthExplanation
        private string _southExplanation;

        public string SouthExplanation
        {
            get { return _southExplanation; }
            set
            {
                if (string.Equals(_southExplanation, value, System.StringComparison.Ordinal)) return;
                _southExplanation = value;
                OnPropertyChanged(nameof(SouthExplanation));
            }
        }
        #endregion

        #region Property WestTurn
        /// <summary>
        /// Only West and East have turn flags and turn images; North and South have no matching
        /// properties.
        /// </summary>
        private bool _westTurn;

        public bool WestTurn
        {
            get { return _westTurn; }
            set
            {
                if (_westTurn == value) return;
                _westTurn = value;
                OnPropertyChanged(nameof(WestTurn));
            }
        }
        #endregion

        #region Property EastTurn
        private bool _eastTurn;

        public bool EastTurn
        {
            get { return _eastTurn; }
            set
            {
                if (_eastTurn == value) return;
                _eastTurn = value;
                OnPropertyChanged(nameof(EastTurn));
            }
        }
        #endregion

        #region Property WestPlayerTurn
        /// <summary>
        /// Image shown for West's turn; assigning null clears it and notifies like any other
        /// change.
        /// </summary>
        private ImageSource _westPlayerTurn;

        public ImageSource WestPlayerTurn
        {
            get { return _westPlayerTurn; }
            set
            {
                if (Equals(_westPlayerTurn, value)) return;
                _westPlayerTurn = value;
                OnPropertyChanged(nameof(WestPlayerTurn));
            }
        }
        #endregion

        #region Property EastPlayerTurn
        private ImageSource _eastPlayerTurn;

        public ImageSource EastPlayerTurn
        {
            get { return _eastPlayerTurn; }
            set
            {
                if (Equals(_eastPlayerTurn, value)) return;
                _eastPlayerTurn = value;
                OnPropertyChanged(nameof(EastPlayerTurn));
            }
        }
        #endregion

        /// <summary>
        /// Renders actualCall.Call through GeneralCards.ConvertToCardIcon, then
        /// StringHelper.Format, into a FormattedString, and stores it with the explanation in the
        /// matching seat. For example, a call whose PositionId is East sets EastCall and
        /// EastExplanation and leaves the other three seats as they were, so a row fills in one
        /// call at a time.
        /// </summary>
        public void SetCall(ActualCall actualCall, string roboExplanation)
        {
            // Any other seat id leaves the row unchanged. actualCall must not be null.
            switch (actualCall.PositionId)
            {
                case (int)PositionType.North:
                    // The call is assigned before its explanation, so listeners see the NorthCall
                    // change notice first.
                    NorthCall = StringHelper.Format(GeneralCards.ConvertToCardIcon(actualCall.Call));
                    NorthExplanation = roboExplanation;
                    break;
                case (int)PositionType.East:
                    EastCall = StringHelper.Format(GeneralCards.ConvertToCardIcon(actualCall.Call));
                    EastExplanation = roboExplanation;
                    break;
                case (int)PositionType.South:
                    SouthCall = StringHelper.Format(GeneralCards.ConvertToCardIcon(actualCall.Call));
                    SouthExplanation = roboExplanation;
                    break;
                case (int)PositionType.West:
                    WestCall = StringHelper.Format(GeneralCards.ConvertToCardIcon(actualCall.Call));
                    WestExplanation = roboExplanation;
                    break;
            }
        }

        /// <summary>
        /// Fills every column left of the dealer with dashes. Trace: dealer South gives West, North
        /// and East dashes, so South's call is the first real entry in the row; dealer North dashes
        /// West only. Dealer West, or any other id, matches no case and changes nothing, since West
        /// is already the first column.
        /// </summary>
        public void SetLeadingHyphensForDealerCall(int dealerPositionId)
        {
            switch (dealerPositionId)
            {
                case (int)PositionType.North:
                    WestCall = CreateHyphensFormattedString();
                    break;
                case (int)PositionType.East:
                    WestCall = CreateHyphensFormattedString();
                    NorthCall = CreateHyphensFormattedString();
                    break;
                case (int)PositionType.South:
                    WestCall = CreateHyphensFormattedString();
                    NorthCall = CreateHyphensFormattedString();
                    EastCall = CreateHyphensFormattedString();
                    break;
            }
        }

        /// <summary>
        /// Builds a new FormattedString on every call, so each seat gets its own instance instead
        /// of sharing one span. It reads two resources through Application.Current, so the
        /// application and its resource dictionary must already be loaded.
        /// </summary>
        private FormattedString CreateHyphensFormattedString()
        {
            var formattedString = new FormattedString();
            // The (double) cast unboxes the resource, so SmallFontSize must be stored as an
            // x:Double, as App.xaml holds it.
            var span = new Span
            {
                Text = "──",
                Style = (Style)Application.Current.Resources["CardSpanStyle"],
                FontSize = (double)Application.Current.Resources["SmallFontSize"]
            };
            formattedString.Spans.Add(span);
            return formattedString;
        }
    }
}
