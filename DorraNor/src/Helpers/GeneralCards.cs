using System.Text.RegularExpressions;

namespace DorraNor.Helpers
{
    /// <summary>
    /// Turns the suit letters of calls and contracts (C, D, H, S) into suit symbols.
    /// </summary>
    public static class GeneralCards
    {
        public const string Clubs = "♣";
        public const string Diamonds = "♦";
        public const string Hearts = "♥";
        public const string Spades = "♠";

        // A suit letter right after a level 1-7: "4H", "4Hx", "2S(ns)"; "NT" and "Pass" have none.
        private static readonly Regex LevelSuit = new Regex("(?<=[1-7])[CDHS]");
        // A suit written as "!S" inside free text, as explanations mark suits in words.
        private static readonly Regex MarkedSuit = new Regex("![CDHScdhs]");

        /// <summary>
        /// "4H" gives "4♥", "3NTx" stays "3NTx", "Pass" stays "Pass". Null or empty is returned
        /// as it is.
        /// </summary>
        public static string ConvertToCardIcon(this string call)
        {
            if (string.IsNullOrEmpty(call))
            {
                return call;
            }

            return LevelSuit.Replace(call, match => ToIcon(match.Value[0]));
        }

        /// <summary>
        /// For explanation text: calls in it ("after 1H") and marked suits ("5+ !s") get suit
        /// symbols; other letters are left alone. Null or empty is returned as it is.
        /// </summary>
        public static string ConvertSuitToIcon(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var converted = MarkedSuit.Replace(text, match => ToIcon(char.ToUpperInvariant(match.Value[1])));
            return LevelSuit.Replace(converted, match => ToIcon(match.Value[0]));
        }

        private static string ToIcon(char suitLetter)
        {
            switch (suitLetter)
            {
                case 'C':
                    return Clubs;
                case 'D':
                    return Diamonds;
                case 'H':
                    return Hearts;
                default:
                    return Spades;
            }
        }
    }
}
