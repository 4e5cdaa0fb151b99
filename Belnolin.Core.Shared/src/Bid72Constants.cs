/*
 * String forms used to parse and print calls and contracts, plus two board-number ranges.
 * BiddingHelper.CompareSuits ranks suits by their index in CardSuitsFromLowToHighest, so the order
 * of that array is the suit order.
 */
namespace Belnolin.Core.Shared
{
    public static class Bid72Constants
    {
        public static readonly string[] CardSuitsFromLowToHighest = { "Pass", "C", "D", "H", "S", "NT" };

        public static class Bidding
        {
            /// <summary>
            /// Double "X" is a substring of ReDouble "XX", so code that tests calls with Contains
            /// must check for XX first.
            /// </summary>
            public const string Double = "X";
            public const string ReDouble = "XX";
            public const string NoTrump = "NT";
            public const string PassStringRepresenation = "Pass";

            public static class Positions
            {
                public const string East = "E";
                public const string West = "W";
                public const string South = "S";
                public const string North = "N";
            }

            public static class Suits
            {
                public const string Club = "C";
                public const string Diamond = "D";
                public const string Heart = "H";
                public const string Spade = "S";
            }
        }

        /// <summary>
        /// The freemium range, 300000 to 399999, starts directly above the special-board range,
        /// 210000 to 299999.
        /// </summary>
        public static class Freemium
        {
            public const int MinBoardNumber = 300000;
            public const int MaxBoardNumber = 399999;
        }

        public static class SpecialBoards
        {
            public const int MinBoardNumber = 210000;
            public const int MaxBoardNumber = 299999;
        }
    }
}
